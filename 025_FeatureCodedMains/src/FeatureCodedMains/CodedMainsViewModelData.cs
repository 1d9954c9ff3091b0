/*
 * Holds the settings of a coded-mains feature as one dictionary of named parameters: a bool
 * Override plus byte parameters for fade times, fallback detection time, power-on level and
 * thirteen scenes. The public constructor builds the dictionary, wires validation and repair to
 * CodedMainsModelValidator, and then seeds values and ranges from constants. The private copy
 * constructor builds an empty dictionary and fills it from another instance, which is how Clone
 * works. The typed properties and the scene status helpers all read that same shared Parameters
 * map.
 */
namespace FeatureCodedMains
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FeatureGenerics.Validator;
    using FeatureGenerics.ViewModel;
    using Utility;

    /// <summary>
    /// View model for the coded-mains feature; all state lives in the inherited Parameters
    /// dictionary plus the base-class fields.
    /// </summary>
    public class CodedMainsViewModelData : FeatureViewModel
    {
        /// <summary>
        /// InitializeParameterDictionary has to run first, because every later line indexes
        /// Parameters by key and those keys only exist once the dictionary is built. The two
        /// delegates hand whole-model checking and repair to CodedMainsModelValidator.
        /// </summary>
        public CodedMainsViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            InitializeParameterDictionary();
            ValidateModelDelegate = CodedMainsModelValidator.ValidateModel;
            CorrectModelDelegate = CodedMainsModelValidator.ValidateAndRepair;
            // Sets the backing field directly instead of going through any property.
            _enabled = true;

            // New models start with Override switched on.
            Parameters[FeatureSet.CodedMains.Override].Value = true;
            // Each byte parameter gets its Max and Min before its Value, so the value is seeded
            // with its range already in place.
            Parameters[FeatureSet.CodedMains.FadeTime].Max = Constants.FeatureSet.CodedMains.FadeTimeMax;
            Parameters[FeatureSet.CodedMains.FadeTime].Min = Constants.FeatureSet.CodedMains.FadeTimeMin;
            Parameters[FeatureSet.CodedMains.FadeTime].Value = Constants.FeatureSet.CodedMains.FadeTimeDefault;
            Parameters[FeatureSet.CodedMains.FastFadeTime].Max = Constants.FeatureSet.CodedMains.FastFadeTimeMax;
            Parameters[FeatureSet.CodedMains.FastFadeTime].Min = Constants.FeatureSet.CodedMains.FastFadeTimeMin;
            Parameters[FeatureSet.CodedMains.FastFadeTime].Value = Constants.FeatureSet.CodedMains.FastFadeTimeDefault;
            Parameters[FeatureSet.CodedMains.FallbackDetectionTime].Max = Constants.FeatureSet.CodedMains.FallbackDetectionTimeMax;
            Parameters[FeatureSet.CodedMains.FallbackDetectionTime].Min = Constants.FeatureSet.CodedMains.FallbackDetectionTimeMin;
            // The fallback detection time starts at its minimum; no separate default constant is
            // used.
            Parameters[FeatureSet.CodedMains.FallbackDetectionTime].Value = Constants.FeatureSet.CodedMains.FallbackDetectionTimeMin;
            // PowerOnLevel starts at the minimum scene level. Unlike the scenes, its upper bound
            // comes from SceneMaximumPercent rather than SceneMaximumLevel.
            Parameters[FeatureSet.CodedMains.PowerOnLevel].Value = Constants.FeatureSet.CodedMains.SceneMinimumLevel;
            Parameters[FeatureSet.CodedMains.PowerOnLevel].Min = Constants.FeatureSet.CodedMains.SceneMinimumPercent;
            Parameters[FeatureSet.CodedMains.PowerOnLevel].Max = Constants.FeatureSet.CodedMains.SceneMaximumPercent;
            // Every scene shares the range SceneMinimumPercent to SceneMaximumLevel. The defaults
            // differ per scene: Scene0, Scene7 and Scene10 start at the maximum level, Scene1 and
            // Scene4 at the minimum, and the other eight at the intermediate level.
            Parameters[FeatureSet.CodedMains.Scene0].Value = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
            Parameters[FeatureSet.CodedMains.Scene0].Min = Constants.FeatureSet.CodedMains.SceneMinimumPercent;
            Parameters[FeatureSet.CodedMains.Scene0].Max = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
            Parameters[FeatureSet.CodedMains.Scene1].Value = Constants.FeatureSet.CodedMains.SceneMinimumLevel;
            Parameters[FeatureSet.CodedMains.Scene1].Min = Constants.FeatureSet.CodedMains.SceneMinimumPercent;
            Parameters[FeatureSet.CodedMains.Scene1].Max = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
            Parameters[FeatureSet.CodedMains.Scene2].Value = Constants.FeatureSet.CodedMains.SceneIntermediateLevel;
            Parameters[FeatureSet.CodedMains.Scene2].Min = Constants.FeatureSet.CodedMains.SceneMinimumPercent;
            Parameters[FeatureSet.CodedMains.Scene2].Max = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
            Parameters[FeatureSet.CodedMains.Scene3].Value = Constants.FeatureSet.CodedMains.SceneIntermediateLevel;
            Parameters[FeatureSet.CodedMains.Scene3].Min = Constants.FeatureSet.CodedMains.SceneMinimumPercent;
            Parameters[FeatureSet.CodedMains.Scene3].Max = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
            Parameters[FeatureSet.CodedMains.Scene4].Value = Constants.FeatureSet.CodedMains.SceneMinimumLevel;
            Parameters[FeatureSet.CodedMains.Scene4].Min = Constants.FeatureSet.CodedMains.SceneMinimumPercent;
            Parameters[FeatureSet.CodedMains.Scene4].Max = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
            Parameters[FeatureSet.CodedMains.Scene5].Value = Constants.FeatureSet.CodedMains.SceneIntermediateLevel;
            Parameters[FeatureSet.CodedMains.Scene5].Min = Constants.FeatureSet.CodedMains.SceneMinimumPercent;
            Parameters[FeatureSet.CodedMains.Scene5].Max = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
            Parameters[FeatureSet.CodedMains.Scene6].Value = Constants.FeatureSet.CodedMains.SceneIntermediateLevel;
            Parameters[FeatureSet.CodedMains.Scene6].Min = Constants.FeatureSet.CodedMains.SceneMinimumPercent;
            Parameters[FeatureSet.CodedMains.Scene6].Max = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
            Parameters[FeatureSet.CodedMains.Scene7].Value = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
            Parameters[FeatureSet.CodedMains.Scene7].Min = Constants.FeatureSet.CodedMains.SceneMinimumPercent;
            Parameters[FeatureSet.CodedMains.Scene7].Max = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
            Parameters[FeatureSet.CodedMains.Scene8].Value = Constants.FeatureSet.CodedMains.SceneIntermediateLevel;
            Parameters[FeatureSet.CodedMains.Scene8].Min = Constants.FeatureSet.CodedMains.SceneMinimumPercent;
            Parameters[FeatureSet.CodedMains.Scene8].Max = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
            Parameters[FeatureSet.CodedMains.Scene9].Value = Constants.FeatureSet.CodedMains.SceneIntermediateLevel;
            Parameters[FeatureSet.CodedMains.Scene9].Min = Constants.FeatureSet.CodedMains.SceneMinimumPercent;
            Parameters[FeatureSet.CodedMains.Scene9].Max = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
            Parameters[FeatureSet.CodedMains.Scene10].Value = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
            Parameters[FeatureSet.CodedMains.Scene10].Min = Constants.FeatureSet.CodedMains.SceneMinimumPercent;
            Parameters[FeatureSet.CodedMains.Scene10].Max = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
            Parameters[FeatureSet.CodedMains.Scene11].Value = Constants.FeatureSet.CodedMains.SceneIntermediateLevel;
            Parameters[FeatureSet.CodedMains.Scene11].Min = Constants.FeatureSet.CodedMains.SceneMinimumPercent;
            Parameters[FeatureSet.CodedMains.Scene11].Max = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
            Parameters[FeatureSet.CodedMains.Scene12].Value = Constants.FeatureSet.CodedMains.SceneIntermediateLevel;
            Parameters[FeatureSet.CodedMains.Scene12].Min = Constants.FeatureSet.CodedMains.SceneMinimumPercent;
            Parameters[FeatureSet.CodedMains.Scene12].Max = Constants.FeatureSet.CodedMains.SceneMaximumLevel;
        }

        /// <summary>
        /// Used only by Clone. It sets the delegates, builds a fresh dictionary so the copy never
        /// shares Parameter objects' container with the source, and then fills it. It calls
        /// base.Copy explicitly so the overriding Copy below is skipped, avoiding its type check
        /// and its change notification while the object is still being constructed.
        /// </summary>
        private CodedMainsViewModelData(CodedMainsViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            ValidateModelDelegate = CodedMainsModelValidator.ValidateModel;
            CorrectModelDelegate = CodedMainsModelValidator.ValidateAndRepair;
            InitializeParameterDictionary();
            base.Copy(model);
        }

        #region CodedMainsParameter

        /// <summary>
        /// Each getter looks up and casts the dictionary entry on every read and returns the stored
        /// Parameter object itself, so writing Value through a property changes the model. The
        /// casts match the types created in InitializeParameterDictionary: bool for Override, byte
        /// for the rest.
        /// </summary>
        public Parameter<bool> Override
        {
            get { return (Parameter<bool>)Parameters[FeatureSet.CodedMains.Override]; }
        }

        public Parameter<byte> FadeTime
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.FadeTime]; }
        }

        public Parameter<byte> FastFadeTime
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.FastFadeTime]; }
        }

        public Parameter<byte> FallbackDetectionTime
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.FallbackDetectionTime]; }
        }

        public Parameter<byte> PowerOnLevel
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.PowerOnLevel]; }
        }

        public Parameter<byte> Scene0
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.Scene0]; }
        }

        public Parameter<byte> Scene1
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.Scene1]; }
        }

        public Parameter<byte> Scene2
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.Scene2]; }
        }

        public Parameter<byte> Scene3
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.Scene3]; }
        }

        public Parameter<byte> Scene4
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.Scene4]; }
        }

        public Parameter<byte> Scene5
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.Scene5]; }
        }

        public Parameter<byte> Scene6
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.Scene6]; }
        }

        public Parameter<byte> Scene7
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.Scene7]; }
        }

        public Parameter<byte> Scene8
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.Scene8]; }
        }

        public Parameter<byte> Scene9
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.Scene9]; }
        }

        public Parameter<byte> Scene10
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.Scene10]; }
        }

        public Parameter<byte> Scene11
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.Scene11]; }
        }

        public Parameter<byte> Scene12
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.CodedMains.Scene12]; }
        }

        /// <summary>
        /// Returns InvalidValue as soon as any scene parameter reports InvalidValue, and Valid
        /// otherwise, including when no parameter matches. Scenes are picked by a substring test on
        /// Parameter.Name against the FeatureSet.CodedMains.Scene text. This works because each
        /// entry's Name is the same constant as its key, so any parameter whose name contains that
        /// text counts as a scene.
        /// </summary>
        public ParameterStatus SceneParameterStatus()
        {
            return Parameters
                .Where(keyValuePair => keyValuePair.Value.Name.Contains(FeatureSet.CodedMains.Scene))
                .Any(keyValuePair => keyValuePair.Value.Status == ParameterStatus.InvalidValue)
                    ? ParameterStatus.InvalidValue
                    : ParameterStatus.Valid;
        }

        /// <summary>
        /// Uses the same name filter as SceneParameterStatus and joins the status messages of the
        /// invalid scenes. Environment.NewLine is prepended before every message, so the result is
        /// empty when nothing is invalid and otherwise starts with a line break. For example,
        /// invalid scenes with messages "A" and "B" yield NewLine + "A" + NewLine + "B", in the
        /// dictionary's enumeration order.
        /// </summary>
        public string SceneStatusMessage()
        {
            return Parameters.Where(keyValuePair => keyValuePair.Value.Name.Contains(FeatureSet.CodedMains.Scene))
                .Where(keyValuePair => keyValuePair.Value.Status == ParameterStatus.InvalidValue)
                .Aggregate(
                    string.Empty,
                    (current, keyValuePair) => current + Environment.NewLine + keyValuePair.Value.StatusMessage);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Produces an independent instance through the private copy constructor, with its own
        /// dictionary rebuilt and then filled by base.Copy.
        /// </summary>
        public override object Clone()
        {
            return new CodedMainsViewModelData(this);
        }

        /// <summary>
        /// The as-cast yields null both for a null argument and for a different view model type, so
        /// both cases throw ArgumentException before anything is copied.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            var vm = model as CodedMainsViewModelData;

            if (vm == null)
            {
                throw new ArgumentException("Model is the incorrect type", "model");
            }

            base.Copy(model);

            // Raised only after the base copy has finished, so listeners see the complete new
            // state.
            InvokeViewModelChanged(true);
        }

        /// <summary>
        /// Returns false rather than throwing when other is null or not a coded-mains model.
        /// Otherwise the comparison is delegated to EqualsWithParams with the caller's enable and
        /// configuration flags.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var vm = other as CodedMainsViewModelData;

            return vm != null && EqualsWithParams(vm, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Sealed because both constructors call it, so no derived class can change what they
        /// build. Each call replaces the whole dictionary with fresh default Parameter objects, so
        /// calling it on a populated model discards its current values and ranges. Each key and its
        /// Parameter name use the same constant, which the scene filters above depend on. The
        /// second argument supplies each parameter's localized text from Strings.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
                             {
                                 { FeatureSet.CodedMains.Override, new Parameter<bool>(FeatureSet.CodedMains.Override, Strings.LocalizedText05) },
                                 { FeatureSet.CodedMains.FadeTime, new Parameter<byte>(FeatureSet.CodedMains.FadeTime, Strings.LocalizedText01) },
                                 { FeatureSet.CodedMains.FastFadeTime, new Parameter<byte>(FeatureSet.CodedMains.FastFadeTime, Strings.LocalizedText03) },
                                 { FeatureSet.CodedMains.FallbackDetectionTime, new Parameter<byte>(FeatureSet.CodedMains.FallbackDetectionTime, Strings.LocalizedText02) },
                                 { FeatureSet.CodedMains.PowerOnLevel, new Parameter<byte>(FeatureSet.CodedMains.PowerOnLevel, Strings.LocalizedText06) },
                                 { FeatureSet.CodedMains.Scene0, new Parameter<byte>(FeatureSet.CodedMains.Scene0, Strings.LocalizedText07) },
                                 { FeatureSet.CodedMains.Scene1, new Parameter<byte>(FeatureSet.CodedMains.Scene1, Strings.LocalizedText08) },
                                 { FeatureSet.CodedMains.Scene2, new Parameter<byte>(FeatureSet.CodedMains.Scene2, Strings.LocalizedText12) },
                                 { FeatureSet.CodedMains.Scene3, new Parameter<byte>(FeatureSet.CodedMains.Scene3, Strings.LocalizedText13) },
                                 { FeatureSet.CodedMains.Scene4, new Parameter<byte>(FeatureSet.CodedMains.Scene4, Strings.LocalizedText14) },
                                 { FeatureSet.CodedMains.Scene5, new Parameter<byte>(FeatureSet.CodedMains.Scene5, Strings.LocalizedText15) },
                                 { FeatureSet.CodedMains.Scene6, new Parameter<byte>(FeatureSet.CodedMains.Scene6, Strings.LocalizedText16) },
                                 { FeatureSet.CodedMains.Scene7, new Parameter<byte>(FeatureSet.CodedMains.Scene7, Strings.LocalizedText17) },
                                 { FeatureSet.CodedMains.Scene8, new Parameter<byte>(FeatureSet.CodedMains.Scene8, Strings.LocalizedText18) },
                                 { FeatureSet.CodedMains.Scene9, new Parameter<byte>(FeatureSet.CodedMains.Scene9, Strings.LocalizedText19) },
                                 { FeatureSet.CodedMains.Scene10, new Parameter<byte>(FeatureSet.CodedMains.Scene10, Strings.LocalizedText09) },
                                 { FeatureSet.CodedMains.Scene11, new Parameter<byte>(FeatureSet.CodedMains.Scene11, Strings.LocalizedText10) },
                                 { FeatureSet.CodedMains.Scene12, new Parameter<byte>(FeatureSet.CodedMains.Scene12, Strings.LocalizedText11) }
                             };
        }

        #endregion
    }
}
