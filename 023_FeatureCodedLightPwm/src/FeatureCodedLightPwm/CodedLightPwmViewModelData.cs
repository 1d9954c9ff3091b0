/*
 * Defines the coded-light PWM feature's settings as a keyed set of parameters: ten duty-cycle
 * levels from 10 to 100 percent, a calibrated LED current, a reference voltage, and ten offset
 * tables, one per duty-cycle level. The public constructor builds the parameter dictionary and
 * then fills ranges and starting values from integer resource elements. The private copy
 * constructor used by Clone builds an empty dictionary and leaves the filling to base.Copy. Every
 * typed property is a cast lookup into Parameters, so InitializeParameterDictionary must run
 * before any of them is read. Copy and EqualsViewModelFromDevice accept only instances of this
 * class.
 */
using System;
using System.Collections.Generic;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureCodedLightPwm
{
    public class CodedLightPwmViewModelData : FeatureViewModel
    {
        public CodedLightPwmViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Set before the parameters are built; the copy constructor does not set it.
            HasEnabled = false;
            // Order matters: the loader reaches every parameter through the typed properties,
            // which index Parameters, so the dictionary must be built first.
            InitializeParameterDictionary();
            LoadCodedLightPwmViewModel();
        }

        /// <summary>
        /// Called only from Clone. It skips LoadCodedLightPwmViewModel and HasEnabled, so the
        /// clone's limits and values are whatever base.Copy takes from the source, not the resource
        /// defaults.
        /// </summary>
        private CodedLightPwmViewModelData(CodedLightPwmViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            // Calls base.Copy directly rather than this class's override, so no type check runs
            // and InvokeViewModelChanged is not raised while cloning.
            base.Copy(model);
        }

        /// <summary>
        /// Each typed accessor casts the entry stored under its key. The cast succeeds only because
        /// InitializeParameterDictionary stores a Parameter&lt;ushort&gt; under each of these keys,
        /// so changing an entry's type there breaks the matching getter at run time.
        /// </summary>
        public Parameter<ushort> DutyCycle10Percent
        {
            get { return (Parameter<ushort>)Parameters[FeatureSet.CodedLightPwm.DutyCycle10Percent]; }
        }
        public Parameter<ushort> DutyCycle20Percent
        {
            get { return (Parameter<ushort>)Parameters[FeatureSet.CodedLightPwm.DutyCycle20Percent]; }
        }
        public Parameter<ushort> DutyCycle30Percent
        {
            get { return (Parameter<ushort>)Parameters[FeatureSet.CodedLightPwm.DutyCycle30Percent]; }
        }
        public Parameter<ushort> DutyCycle40Percent
        {
            get { return (Parameter<ushort>)Parameters[FeatureSet.CodedLightPwm.DutyCycle40Percent]; }
        }
        public Parameter<ushort> DutyCycle50Percent
        {
            get { return (Parameter<ushort>)Parameters[FeatureSet.CodedLightPwm.DutyCycle50Percent]; }
        }
        public Parameter<ushort> DutyCycle60Percent
        {
            get { return (Parameter<ushort>)Parameters[FeatureSet.CodedLightPwm.DutyCycle60Percent]; }
        }
        public Parameter<ushort> DutyCycle70Percent
        {
            get { return (Parameter<ushort>)Parameters[FeatureSet.CodedLightPwm.DutyCycle70Percent]; }
        }
        public Parameter<ushort> DutyCycle80Percent
        {
            get { return (Parameter<ushort>)Parameters[FeatureSet.CodedLightPwm.DutyCycle80Percent]; }
        }
        public Parameter<ushort> DutyCycle90Percent
        {
            get { return (Parameter<ushort>)Parameters[FeatureSet.CodedLightPwm.DutyCycle90Percent]; }
        }
        public Parameter<ushort> DutyCycle100Percent
        {
            get { return (Parameter<ushort>)Parameters[FeatureSet.CodedLightPwm.DutyCycle100Percent]; }
        }
        public Parameter<ushort> CalibratedLedCurrent
        {
            get { return (Parameter<ushort>)Parameters[FeatureSet.CodedLightPwm.CalibratedLedCurrent]; }
        }
        public Parameter<ushort> ReferenceVoltage
        {
            get { return (Parameter<ushort>)Parameters[FeatureSet.CodedLightPwm.ReferenceVoltage]; }
        }
        /// <summary>
        /// The offset accessors look up the PwmOffsets keys, whose names differ from the property
        /// names. After LoadCodedLightPwmViewModel runs, each entry's Parameters list holds one
        /// Offset per PWM configuration.
        /// </summary>
        public ContainerParameter<Offset> Offset10Percent
        {
            get { return (ContainerParameter<Offset>)Parameters[FeatureSet.CodedLightPwm.PwmOffsets10Percent]; }
        }
        public ContainerParameter<Offset> Offset20Percent
        {
            get { return (ContainerParameter<Offset>)Parameters[FeatureSet.CodedLightPwm.PwmOffsets20Percent]; }
        }
        public ContainerParameter<Offset> Offset30Percent
        {
            get { return (ContainerParameter<Offset>)Parameters[FeatureSet.CodedLightPwm.PwmOffsets30Percent]; }
        }
        public ContainerParameter<Offset> Offset40Percent
        {
            get { return (ContainerParameter<Offset>)Parameters[FeatureSet.CodedLightPwm.PwmOffsets40Percent]; }
        }
        public ContainerParameter<Offset> Offset50Percent
        {
            get { return (ContainerParameter<Offset>)Parameters[FeatureSet.CodedLightPwm.PwmOffsets50Percent]; }
        }
        public ContainerParameter<Offset> Offset60Percent
        {
            get { return (ContainerParameter<Offset>)Parameters[FeatureSet.CodedLightPwm.PwmOffsets60Percent]; }
        }
        public ContainerParameter<Offset> Offset70Percent
        {
            get { return (ContainerParameter<Offset>)Parameters[FeatureSet.CodedLightPwm.PwmOffsets70Percent]; }
        }
        public ContainerParameter<Offset> Offset80Percent
        {
            get { return (ContainerParameter<Offset>)Parameters[FeatureSet.CodedLightPwm.PwmOffsets80Percent]; }
        }
        public ContainerParameter<Offset> Offset90Percent
        {
            get { return (ContainerParameter<Offset>)Parameters[FeatureSet.CodedLightPwm.PwmOffsets90Percent]; }
        }
        public ContainerParameter<Offset> Offset100Percent
        {
            get { return (ContainerParameter<Offset>)Parameters[FeatureSet.CodedLightPwm.PwmOffsets100Percent]; }
        }

        /// <summary>
        /// Goes through the private copy constructor, so the clone gets its own freshly built
        /// parameter dictionary instead of sharing this one.
        /// </summary>
        public override object Clone()
        {
            return new CodedLightPwmViewModelData(this);
        }

        /// <summary>
        /// Returns false for null or any other feature type, since the as-cast yields null for
        /// both; otherwise the comparison, with its enable and configuration flags, is left to
        /// EqualsWithParams.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var model = other as CodedLightPwmViewModelData;
            return model == null ? false : base.EqualsWithParams(model, compareEnable, compareConfiguration);
        }

        public override void Copy(FeatureViewModel model)
        {
            var other = model as CodedLightPwmViewModelData;
            // A null model also lands here, because as yields null for it, so callers get
            // ArgumentException rather than a NullReferenceException.
            if (other == null)
            {
                throw new ArgumentException("The model must be of type CodedLightPwmViewModel");
            }

            base.Copy(model);
            // The change notification is raised only after base.Copy has finished; Clone bypasses
            // this override, so cloning raises no notification.
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Sealed, so no subclass can change what both constructors build. It replaces Parameters
        /// with a fresh dictionary of 22 entries: twelve Parameter&lt;ushort&gt; (ten duty cycles,
        /// current and voltage) and ten ContainerParameter&lt;Offset&gt;. Each entry is created
        /// with its key as its id and a display string from Strings. Keys must be distinct, because
        /// the collection initializer calls Add, which throws on a duplicate.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
            {
                { FeatureSet.CodedLightPwm.DutyCycle10Percent, new Parameter<ushort>(FeatureSet.CodedLightPwm.DutyCycle10Percent, Strings.DutyCycle10Percent) },
                { FeatureSet.CodedLightPwm.DutyCycle20Percent, new Parameter<ushort>(FeatureSet.CodedLightPwm.DutyCycle20Percent, Strings.DutyCycle20Percent) },
                { FeatureSet.CodedLightPwm.DutyCycle30Percent, new Parameter<ushort>(FeatureSet.CodedLightPwm.DutyCycle30Percent, Strings.DutyCycle30Percent) },
                { FeatureSet.CodedLightPwm.DutyCycle40Percent, new Parameter<ushort>(FeatureSet.CodedLightPwm.DutyCycle40Percent, Strings.DutyCycle40Percent) },
                { FeatureSet.CodedLightPwm.DutyCycle50Percent, new Parameter<ushort>(FeatureSet.CodedLightPwm.DutyCycle50Percent, Strings.DutyCycle50Percent) },
                { FeatureSet.CodedLightPwm.DutyCycle60Percent, new Parameter<ushort>(FeatureSet.CodedLightPwm.DutyCycle60Percent, Strings.DutyCycle60Percent) },
                { FeatureSet.CodedLightPwm.DutyCycle70Percent, new Parameter<ushort>(FeatureSet.CodedLightPwm.DutyCycle70Percent, Strings.DutyCycle70Percent) },
                { FeatureSet.CodedLightPwm.DutyCycle80Percent, new Parameter<ushort>(FeatureSet.CodedLightPwm.DutyCycle80Percent, Strings.DutyCycle80Percent) },
                { FeatureSet.CodedLightPwm.DutyCycle90Percent, new Parameter<ushort>(FeatureSet.CodedLightPwm.DutyCycle90Percent, Strings.DutyCycle90Percent) },
                { FeatureSet.CodedLightPwm.DutyCycle100Percent, new Parameter<ushort>(FeatureSet.CodedLightPwm.DutyCycle100Percent, Strings.DutyCycle100Percent) },
                { FeatureSet.CodedLightPwm.CalibratedLedCurrent, new Parameter<ushort>(FeatureSet.CodedLightPwm.CalibratedLedCurrent, Strings.CalibratedLedCurrent) },
                { FeatureSet.CodedLightPwm.ReferenceVoltage, new Parameter<ushort>(FeatureSet.CodedLightPwm.ReferenceVoltage, Strings.ReferenceVoltage) },
                { FeatureSet.CodedLightPwm.PwmOffsets10Percent, new ContainerParameter<Offset>(FeatureSet.CodedLightPwm.PwmOffsets10Percent, Strings.PwmOffsets10Percent) },
                { FeatureSet.CodedLightPwm.PwmOffsets20Percent, new ContainerParameter<Offset>(FeatureSet.CodedLightPwm.PwmOffsets20Percent, Strings.PwmOffsets20Percent) },
                { FeatureSet.CodedLightPwm.PwmOffsets30Percent, new ContainerParameter<Offset>(FeatureSet.CodedLightPwm.PwmOffsets30Percent, Strings.PwmOffsets30Percent) },
                { FeatureSet.CodedLightPwm.PwmOffsets40Percent, new ContainerParameter<Offset>(FeatureSet.CodedLightPwm.PwmOffsets40Percent, Strings.PwmOffsets40Percent) },
                { FeatureSet.CodedLightPwm.PwmOffsets50Percent, new ContainerParameter<Offset>(FeatureSet.CodedLightPwm.PwmOffsets50Percent, Strings.PwmOffsets50Percent) },
                { FeatureSet.CodedLightPwm.PwmOffsets60Percent, new ContainerParameter<Offset>(FeatureSet.CodedLightPwm.PwmOffsets60Percent, Strings.PwmOffsets60Percent) },
                { FeatureSet.CodedLightPwm.PwmOffsets70Percent, new ContainerParameter<Offset>(FeatureSet.CodedLightPwm.PwmOffsets70Percent, Strings.PwmOffsets70Percent) },
                { FeatureSet.CodedLightPwm.PwmOffsets80Percent, new ContainerParameter<Offset>(FeatureSet.CodedLightPwm.PwmOffsets80Percent, Strings.PwmOffsets80Percent) },
                { FeatureSet.CodedLightPwm.PwmOffsets90Percent, new ContainerParameter<Offset>(FeatureSet.CodedLightPwm.PwmOffsets90Percent, Strings.PwmOffsets90Percent) },
                { FeatureSet.CodedLightPwm.PwmOffsets100Percent, new ContainerParameter<Offset>(FeatureSet.CodedLightPwm.PwmOffsets100Percent, Strings.PwmOffsets100Percent) }
            };
        }

        /// <summary>
        /// Reached only from the public constructor. All ten duty cycles share the range 0 to
        /// element 23. Their values come from elements 34 through 43 in ascending order of percent
        /// (10 percent reads 34, 100 percent reads 43), although the statements are not written in
        /// that order.
        /// </summary>
        private void LoadCodedLightPwmViewModel()
        {
            DutyCycle10Percent.Min = 0;
            DutyCycle20Percent.Min = 0;
            DutyCycle30Percent.Min = 0;
            DutyCycle40Percent.Min = 0;
            DutyCycle50Percent.Min = 0;
            DutyCycle60Percent.Min = 0;
            DutyCycle70Percent.Min = 0;
            DutyCycle80Percent.Min = 0;
            DutyCycle90Percent.Min = 0;
            DutyCycle100Percent.Min = 0;

            // Each int read is cast to ushort; in an unchecked build a value outside 0–65535 keeps
            // only its low 16 bits, for example 70000 becomes 4464.
            DutyCycle10Percent.Max = (ushort)ResourceAccessor.GetIntElement(23);
            DutyCycle20Percent.Max = (ushort)ResourceAccessor.GetIntElement(23);
            DutyCycle30Percent.Max = (ushort)ResourceAccessor.GetIntElement(23);
            DutyCycle40Percent.Max = (ushort)ResourceAccessor.GetIntElement(23);
            DutyCycle50Percent.Max = (ushort)ResourceAccessor.GetIntElement(23);
            DutyCycle60Percent.Max = (ushort)ResourceAccessor.GetIntElement(23);
            DutyCycle70Percent.Max = (ushort)ResourceAccessor.GetIntElement(23);
            DutyCycle80Percent.Max = (ushort)ResourceAccessor.GetIntElement(23);
            DutyCycle90Percent.Max = (ushort)ResourceAccessor.GetIntElement(23);
            DutyCycle100Percent.Max = (ushort)ResourceAccessor.GetIntElement(23);

            DutyCycle60Percent.Value = (ushort)ResourceAccessor.GetIntElement(39);
            DutyCycle20Percent.Value = (ushort)ResourceAccessor.GetIntElement(35);
            DutyCycle80Percent.Value = (ushort)ResourceAccessor.GetIntElement(41);
            DutyCycle70Percent.Value = (ushort)ResourceAccessor.GetIntElement(40);
            DutyCycle50Percent.Value = (ushort)ResourceAccessor.GetIntElement(38);
            DutyCycle10Percent.Value = (ushort)ResourceAccessor.GetIntElement(34);
            DutyCycle30Percent.Value = (ushort)ResourceAccessor.GetIntElement(36);
            DutyCycle90Percent.Value = (ushort)ResourceAccessor.GetIntElement(42);
            DutyCycle40Percent.Value = (ushort)ResourceAccessor.GetIntElement(37);
            DutyCycle100Percent.Value = (ushort)ResourceAccessor.GetIntElement(43);

            // Current and voltage share the maximum from element 44; the current starts at 0 and
            // the voltage at element 45.
            CalibratedLedCurrent.Min = 0;
            CalibratedLedCurrent.Max = (ushort)ResourceAccessor.GetIntElement(44);
            CalibratedLedCurrent.Value = 0;

            ReferenceVoltage.Min = 0;
            ReferenceVoltage.Max = (ushort)ResourceAccessor.GetIntElement(44);
            ReferenceVoltage.Value = (ushort)ResourceAccessor.GetIntElement(45);

            // Each offset table comes from CreateOffsetParameter with two resource elements cast
            // to short and toZero set to 1. Only the returned container's Parameters list is kept,
            // so the temporary container's blank id and name are dropped. Every line names its
            // element pair explicitly, so check each line on its own when editing.
            Offset10Percent.Parameters = CreateOffsetParameter((short)ResourceAccessor.GetIntElement(34), (short)ResourceAccessor.GetIntElement(46), 1).Parameters;
            Offset20Percent.Parameters = CreateOffsetParameter((short)ResourceAccessor.GetIntElement(47), (short)ResourceAccessor.GetIntElement(48), 1).Parameters;
            Offset50Percent.Parameters = CreateOffsetParameter((short)ResourceAccessor.GetIntElement(48), (short)ResourceAccessor.GetIntElement(53), 1).Parameters;
            Offset30Percent.Parameters = CreateOffsetParameter((short)ResourceAccessor.GetIntElement(49), (short)ResourceAccessor.GetIntElement(50), 1).Parameters;
            Offset40Percent.Parameters = CreateOffsetParameter((short)ResourceAccessor.GetIntElement(51), (short)ResourceAccessor.GetIntElement(52), 1).Parameters;
            Offset70Percent.Parameters = CreateOffsetParameter((short)ResourceAccessor.GetIntElement(56), (short)ResourceAccessor.GetIntElement(57), 1).Parameters;
            Offset80Percent.Parameters = CreateOffsetParameter((short)ResourceAccessor.GetIntElement(58), (short)ResourceAccessor.GetIntElement(59), 1).Parameters;
            Offset60Percent.Parameters = CreateOffsetParameter((short)ResourceAccessor.GetIntElement(54), (short)ResourceAccessor.GetIntElement(55), 1).Parameters;
            Offset90Percent.Parameters = CreateOffsetParameter((short)ResourceAccessor.GetIntElement(52), (short)ResourceAccessor.GetIntElement(60), 1).Parameters;
            Offset100Percent.Parameters = CreateOffsetParameter((short)ResourceAccessor.GetIntElement(61), (short)ResourceAccessor.GetIntElement(62), 1).Parameters;
        }

        /// <summary>
        /// Builds one Offset per PWM configuration, each a sign pattern of toOne and toH with Zero
        /// set to toZero. Entry 0 is +toOne and +toH; entry 1 is +toOne only; entry 2 uses both
        /// signs of each; entry 3 is -toOne only; entry 4 is -toOne and -toH; every other field is
        /// 0. Example: with toOne 5 and toH 3, entry 2 gets MinusOne -5, PlusOne 5, MinusH -3,
        /// PlusH 3 and Zero 1.
        /// </summary>
        private ContainerParameter<Offset> CreateOffsetParameter(short toOne, short toH, short toZero = 1)
        {
            var container = new ContainerParameter<Offset>("", "");
            // The count comes from NumberOfPwmConfigurations.PwmConfigurations. If it exceeds
            // five, indexes past 4 match no case and add an Offset holding whatever its
            // constructor gives. If it is smaller, the later patterns are never produced.
            for (int i = 0; i < (int)NumberOfPwmConfigurations.PwmConfigurations; i++)
            {
                var offset = new Offset();

                switch (i)
                {
                    case 0 :
                        offset.MinusOne.Value = (short)0;
                        offset.PlusOne.Value = toOne;
                        offset.MinusH.Value = (short)0;
                        offset.PlusH.Value = toH;
                        offset.Zero.Value = toZero;
                        break;
                    case 1:
                        offset.MinusOne.Value = (short)0;
                        offset.PlusOne.Value = toOne;
                        offset.MinusH.Value = (short)0;
                        offset.PlusH.Value = (short)0;
                        offset.Zero.Value = toZero;
                        break;
                    case 2:
                        // Negation promotes to int and the cast narrows back, so a toOne of -32768
                        // gives 32768, which wraps to -32768 in an unchecked build.
                        offset.MinusOne.Value = (short)-toOne;
                        offset.PlusOne.Value = toOne;
                        offset.MinusH.Value = (short)-toH;
                        offset.PlusH.Value = toH;
                        offset.Zero.Value = toZero;
                        break;
                    case 3:
                        offset.MinusOne.Value = (short)-toOne;
                        offset.PlusOne.Value = (short)0;
                        offset.MinusH.Value = (short)0;
                        offset.PlusH.Value = (short)0;
                        offset.Zero.Value = toZero;
                        break;
                    case 4:
                        offset.MinusOne.Value = (short)-toOne;
                        offset.PlusOne.Value = (short)0;
                        offset.MinusH.Value = (short)-toH;
                        offset.PlusH.Value = (short)0;
                        offset.Zero.Value = toZero;
                        break;
                }

                // Items are appended in index order, so an item's position in the list identifies
                // its configuration.
                container.Parameters.Add(offset);
            }

            return container;
        }
    }
}
