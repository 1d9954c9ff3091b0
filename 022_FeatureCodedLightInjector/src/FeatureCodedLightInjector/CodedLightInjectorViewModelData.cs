/*
 * Holds the coded light injector settings as typed Parameter entries in the inherited Parameters
 * dictionary, keyed by FeatureSet.CodedLightInjector names. Each property is a typed view that
 * looks up its entry and casts it. The public constructor builds the dictionary and then sets
 * ranges and defaults. Clone goes through a private constructor that builds a fresh dictionary and
 * fills it from the source through the base copy. Every property, and SetDefaultValues, index the
 * dictionary, so InitializeParameterDictionary has to run first.
 */
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using Utility;

namespace FeatureCodedLightInjector
{
   public class CodedLightInjectorViewModelData : FeatureViewModel
   {
      #region construction

      /// <summary>
      /// The dictionary is built before the defaults because SetDefaultValues indexes it by key and
      /// would otherwise find no entries.
      /// </summary>
      public CodedLightInjectorViewModelData(string featureId, string readableName, int featureVersion = 2, int? featureIdExtension = null) :
         base(featureId, readableName, featureVersion, featureIdExtension)
      {
         InitializeParameterDictionary();
         SetDefaultValues();
      }

      /// <summary>
      /// Takes the source's id, name, version and id extension, then fills a fresh dictionary
      /// through base.Copy. It skips SetDefaultValues. It also skips this class's Copy, so it does
      /// no type check and raises no change notification.
      /// </summary>
      private CodedLightInjectorViewModelData(CodedLightInjectorViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion,
         model.FeatureIdExtension)
      {
         InitializeParameterDictionary();
         base.Copy(model);
      }

      #endregion

      #region prorperties

      /// <summary>
      /// A plain property stored on the object rather than in Parameters. SetDefaultValues starts
      /// it at 0.0.
      /// </summary>
      public double ModulationDepthMultiplyFactor
      {
         get;
         set;
      }

      /// <summary>
      /// Each typed property casts its dictionary entry. The cast type must match the one created
      /// in InitializeParameterDictionary, or the getter throws InvalidCastException.
      /// </summary>
      public Parameter<bool> UseCrc
      {
         get { return (Parameter<bool>)Parameters[FeatureSet.CodedLightInjector.UseCrc]; }
      }

      public Parameter<byte> CrcPreloadValue
      {
         get { return (Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.CrcPreloadValue]; }
      }

      public Parameter<byte> Imi
      {
         get { return (Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.Imi]; }
      }

      public Parameter<byte> Ipi
      {
         get { return (Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.Ipi]; }
      }

      public Parameter<bool> UseRandomData
      {
         get { return (Parameter<bool>)Parameters[FeatureSet.CodedLightInjector.UseRandomData]; }
      }

      public Parameter<ushort> SymbolRate
      {
         get { return (Parameter<ushort>)Parameters[FeatureSet.CodedLightInjector.SymbolRate]; }
      }

      public Parameter<byte> ModulationDepth
      {
         get { return (Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.ModulationDepth]; }
      }

      /// <summary>
      /// Limited to 0 or 1 by SetDefaultValues, with 0 as the default.
      /// </summary>
      public Parameter<byte> AbsRel
      {
         get { return (Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.AbsRel]; }
      }

      /// <summary>
      /// Holds a CodedLightInjectorViewModel_DataLengthItems value cast to byte. The same values
      /// key the display names in CodedLightInjectorViewModelDefaults.DataLength.
      /// </summary>
      public Parameter<byte> DataLength
      {
         get { return (Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.DataLength]; }
      }

      /// <summary>
      /// The default is sixteen bytes written as space-separated hex pairs, for example "07 E1".
      /// </summary>
      public Parameter<string> CodedLightData
      {
         get { return (Parameter<string>)Parameters[FeatureSet.CodedLightInjector.CodedLightData]; }
      }

      #endregion

      #region public functions

      /// <summary>
      /// Returns a new object built by the private constructor, so the clone gets its own parameter
      /// dictionary filled from this one.
      /// </summary>
      public override object Clone()
      {
         return new CodedLightInjectorViewModelData(this);
      }

      /// <summary>
      /// Returns false when other is null or not this type. Otherwise both flags go unchanged to
      /// EqualsWithParams.
      /// </summary>
      public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
      {
         var model = other as CodedLightInjectorViewModelData;

         if (model == null)
            return false;

         return EqualsWithParams(model, compareEnable, compareConfiguration);
      }

      /// <summary>
      /// A null model also fails the as cast, so it throws the same ArgumentException before
      /// anything is copied.
      /// </summary>
      public override void Copy(FeatureViewModel model)
      {
         var vmModel = model as CodedLightInjectorViewModelData;
         if (vmModel == null)
         {
            throw new ArgumentException("View model is not of type CodedLightInjectorViewModelData!");
         }

         base.Copy(model);

         InvokeViewModelChanged(false);
      }

      /// <summary>
      /// Sealed because the constructors call it, so no further subclass can run its own version
      /// before that subclass is constructed. It creates ten entries. SymbolRate is tagged with the
      /// hertz unit and ModulationDepth with percentage.
      /// </summary>
      public sealed override void InitializeParameterDictionary()
      {
         var parameterDictionary =
                       new Dictionary<string, Parameter> {
                          { FeatureSet.CodedLightInjector.UseCrc, new Parameter<bool>(FeatureSet.CodedLightInjector.UseCrc, Strings.UseCrcDescription) },
                          { FeatureSet.CodedLightInjector.CrcPreloadValue, new Parameter<byte>(FeatureSet.CodedLightInjector.CrcPreloadValue, Strings.CrcPreloadValueDescription) },
                          { FeatureSet.CodedLightInjector.Imi, new Parameter<byte>(FeatureSet.CodedLightInjector.Imi, Strings.ImiDescription) },
                          { FeatureSet.CodedLightInjector.Ipi, new Parameter<byte>(FeatureSet.CodedLightInjector.Ipi, Strings.IpiDescription) },
                          { FeatureSet.CodedLightInjector.UseRandomData, new Parameter<bool>(FeatureSet.CodedLightInjector.UseRandomData, Strings.UseRandomDataDescription) },
                          { FeatureSet.CodedLightInjector.SymbolRate, new Parameter<ushort>(FeatureSet.CodedLightInjector.SymbolRate, Strings.SymbolRateDescription) {Unit = FeatureGenericStrings.ViewModel_Hertz} },
                          { FeatureSet.CodedLightInjector.ModulationDepth, new Parameter<byte>(FeatureSet.CodedLightInjector.ModulationDepth, Strings.ModulationDepthDescription) {Unit = FeatureGenericStrings.ViewModel_Percentage} },
                          { FeatureSet.CodedLightInjector.AbsRel, new Parameter<byte>(FeatureSet.CodedLightInjector.AbsRel, Strings.AbsRelDescription) },
                          { FeatureSet.CodedLightInjector.DataLength, new Parameter<byte>(FeatureSet.CodedLightInjector.DataLength, Strings.DataLengthDescription) },
                          { FeatureSet.CodedLightInjector.CodedLightData, new Parameter<string>(FeatureSet.CodedLightInjector.CodedLightData, Strings.CodedLightDataDescription) }
                       };

         // Replaces the whole dictionary, so earlier Parameter objects and their values are
         // dropped.
         Parameters = parameterDictionary;
      }

      #endregion

      #region non public functions

      /// <summary>
      /// Sets each range and starting value. SymbolRate runs from 3000 to 12000 with 4000 as the
      /// default. ModulationDepth runs from 3 to 100 with 80 as the default. CrcPreloadValue, Imi
      /// and Ipi each span 0 to 0xff. DataLength runs from Byte to ThreeBytes and starts at
      /// TwoBytes. UseCrc and UseRandomData both start true.
      /// </summary>
      private void SetDefaultValues()
      {
         // Writes the inherited field directly rather than a property, so the feature starts
         // enabled.
         _enabled = true;
         ModulationDepthMultiplyFactor = 0.0;
         ((Parameter<bool>)Parameters[FeatureSet.CodedLightInjector.UseCrc]).Value = true;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.CrcPreloadValue]).Max = 0xff;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.CrcPreloadValue]).Min = 0x0;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.CrcPreloadValue]).Value = (byte)IndexLookup.fr(22);
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.Imi]).Max = 0xff;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.Imi]).Min = 0x0;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.Imi]).Value = 0x00;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.Ipi]).Max = 0xff;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.Ipi]).Min = 0x0;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.Ipi]).Value = 0x00;
         ((Parameter<bool>)Parameters[FeatureSet.CodedLightInjector.UseRandomData]).Value = true;
         ((Parameter<ushort>)Parameters[FeatureSet.CodedLightInjector.SymbolRate]).Max = 12000;
         ((Parameter<ushort>)Parameters[FeatureSet.CodedLightInjector.SymbolRate]).Min = 3000;
         ((Parameter<ushort>)Parameters[FeatureSet.CodedLightInjector.SymbolRate]).Value = 4000;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.ModulationDepth]).Max = 100;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.ModulationDepth]).Min = 3;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.ModulationDepth]).Value = 80;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.AbsRel]).Max = 0x01;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.AbsRel]).Min = 0x00;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.AbsRel]).Value = 0x00;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.DataLength]).Max = (byte)CodedLightInjectorViewModel_DataLengthItems.ThreeBytes;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.DataLength]).Min = (byte)CodedLightInjectorViewModel_DataLengthItems.Byte;
         ((Parameter<byte>)Parameters[FeatureSet.CodedLightInjector.DataLength]).Value = (byte)CodedLightInjectorViewModel_DataLengthItems.TwoBytes;
         ((Parameter<string>)Parameters[FeatureSet.CodedLightInjector.CodedLightData]).Value = "00 00 07 E1 00 14 00 1E 00 06 FF FF FF FF FF FF";
      }

      #endregion
   }
}
