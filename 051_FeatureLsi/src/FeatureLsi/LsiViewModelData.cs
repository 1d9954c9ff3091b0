/*
 * Holds the LSI feature's nine device parameters in the base Parameters dictionary, keyed by the
 * fixed strings in ParameterKeys, and exposes each through a typed getter that casts the stored
 * entry. The public constructor builds the dictionary, applies ranges and defaults through Reset,
 * and installs the LsiModelValidator delegates. The private copy constructor used by Clone builds
 * a fresh dictionary and then runs base.Copy with the source instead of Reset. The two multiply
 * factors live outside the dictionary, so Copy and the copy constructor transfer them by hand
 * before delegating to the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;

namespace FeatureLsi
{
    public class LsiViewModelData : FeatureViewModel
    {
        #region Constructors and Destructors
        public LsiViewModelData(string featureId, string readableName, int featureVersion = 1,
            int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Reset sets values through the typed getters, which look up Parameters by key, so the
            // dictionary has to be built first.
            InitializeParameterDictionary();
            Reset();
            // Validation and correction use two different LsiModelValidator methods; the copy
            // constructor installs the same pair.
            ValidateModelDelegate = LsiModelValidator.ValidateModelMode;
            CorrectModelDelegate = LsiModelValidator.ValidateModel;
        }

        /// <summary>
        /// Skips Reset, so nothing here sets ranges or defaults; the clone gets its own new
        /// Parameter objects from InitializeParameterDictionary before base.Copy runs with the
        /// source.
        /// </summary>
        private LsiViewModelData(LsiViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            ValidateModelDelegate = LsiModelValidator.ValidateModelMode;
            CorrectModelDelegate = LsiModelValidator.ValidateModel;
            // The factors are not in Parameters, so they are copied by hand here.
            ActiveDimLevelMultiplyFactor = model.ActiveDimLevelMultiplyFactor;
            InactiveDimLevelMultiplyFactor = model.InactiveDimLevelMultiplyFactor;
            InitializeParameterDictionary();
            base.Copy(model);
        }
        #endregion

        #region Properties, Indexers
        /// <summary>
        /// Plain doubles held outside the parameter dictionary; Reset sets both to 1.0.
        /// </summary>
        public double ActiveDimLevelMultiplyFactor { get; set; }
        public double InactiveDimLevelMultiplyFactor { get; set; }

        /// <summary>
        /// Each getter casts the dictionary entry, so an entry of another type gives an
        /// InvalidCastException; setting Max, Min or Value through it changes the stored Parameter
        /// itself.
        /// </summary>
        public Parameter<int> Mode
        {
            get { return (Parameter<int>) Parameters[ParameterKeys.ModeKey]; }
        }

        public Parameter<int> ActiveDimLevel
        {
            get { return (Parameter<int>) Parameters[ParameterKeys.ActiveDimLevelKey]; }
        }

        public Parameter<int> InactiveDimLevel
        {
            get { return (Parameter<int>) Parameters[ParameterKeys.InactiveDimLevelKey]; }
        }

        public Parameter<int> Polarity
        {
            get { return (Parameter<int>) Parameters[ParameterKeys.PolarityKey]; }
        }

        public Parameter<int> FadeOnTime
        {
            get { return (Parameter<int>) Parameters[ParameterKeys.FadeOnTimeKey]; }
        }

        public Parameter<int> HoldOffDelay
        {
            get { return (Parameter<int>) Parameters[ParameterKeys.HoldOffDelayKey]; }
        }

        public Parameter<int> FadeOffTime
        {
            get { return (Parameter<int>) Parameters[ParameterKeys.FadeOffTimeKey]; }
        }

        public Parameter<int> SwitchOffDelay
        {
            get { return (Parameter<int>) Parameters[ParameterKeys.SwitchOffDelayKey]; }
        }

        public Parameter<bool> EnableOutputOff
        {
            get { return (Parameter<bool>) Parameters[ParameterKeys.EnableOutputOffKey]; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns a new instance built by the private copy constructor.
        /// </summary>
        public override object Clone()
        {
            return new LsiViewModelData(this);
        }

        /// <summary>
        /// Gives false for null or for models of another type; otherwise the comparison and its
        /// flags are passed to EqualsWithParams.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable = true,
            bool compareConfiguration = true)
        {
            var model = other as LsiViewModelData;
            return model != null && EqualsWithParams(model, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// The as cast yields null for both null and other types, so either case throws. The
        /// factors are copied before base.Copy and a change notification follows; LsiViewModel's
        /// override reaches this through its own base.Copy call.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            var lsiViewModel = model as LsiViewModelData;
            if (lsiViewModel == null)
                throw new ArgumentException("Error during copying:\n(ArgumentException) Passed viewmodle is not a Lsi_MultiPhaseViewModel.");
            ActiveDimLevelMultiplyFactor = lsiViewModel.ActiveDimLevelMultiplyFactor;
            InactiveDimLevelMultiplyFactor = lsiViewModel.InactiveDimLevelMultiplyFactor;
            base.Copy(model);
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Sealed, so the call from both constructors always runs this version. It replaces
        /// Parameters with a new dictionary: the two dim levels carry a percentage unit, the four
        /// times carry a seconds unit, and Mode, Polarity and EnableOutputOff have none.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Dictionary<string, Parameter> parameters = new Dictionary<string, Parameter>();
            parameters.Add(ParameterKeys.ModeKey, new Parameter<int>(ParameterKeys.ModeKey, Strings.ModeLabel));
            parameters.Add(ParameterKeys.ActiveDimLevelKey, new Parameter<int>(ParameterKeys.ActiveDimLevelKey, Strings.ActiveDimLevelLabel)
            {
                Unit = FeatureGenericStrings.ViewModel_Percentage
            });
            parameters.Add(ParameterKeys.InactiveDimLevelKey, new Parameter<int>(ParameterKeys.InactiveDimLevelKey, Strings.InactiveDimLevelLabel)
            {
                Unit = FeatureGenericStrings.ViewModel_Percentage
            });
            parameters.Add(ParameterKeys.PolarityKey, new Parameter<int>(ParameterKeys.PolarityKey, Strings.PolarityLabel));
            parameters.Add(ParameterKeys.FadeOnTimeKey, new Parameter<int>(ParameterKeys.FadeOnTimeKey, Strings.FadeOnTimeLabel)
            {
                Unit = FeatureGenericStrings.ViewModel_Seconds
            });
            parameters.Add(ParameterKeys.HoldOffDelayKey, new Parameter<int>(ParameterKeys.HoldOffDelayKey, Strings.HoldOffDelayLabel)
            {
                Unit = FeatureGenericStrings.ViewModel_Seconds
            });
            parameters.Add(ParameterKeys.FadeOffTimeKey, new Parameter<int>(ParameterKeys.FadeOffTimeKey, Strings.FadeOffTimeLabel)
            {
                Unit = FeatureGenericStrings.ViewModel_Seconds
            });
            parameters.Add(ParameterKeys.SwitchOffDelayKey, new Parameter<int>(ParameterKeys.SwitchOffDelayKey, Strings.SwitchOffDelayLabel)
            {
                Unit = FeatureGenericStrings.ViewModel_Seconds
            });
            parameters.Add(ParameterKeys.EnableOutputOffKey, new Parameter<bool>(ParameterKeys.EnableOutputOffKey, Strings.EnableOutputOffLabel));
            Parameters = parameters;
        }

        /// <summary>
        /// Mode's range comes from the keys of LsiViewModelDefaults.Modes: with keys 0 and 1, Max
        /// is 1, Min is 0 and Value is the first key enumerated. Each access of Modes builds a new
        /// dictionary, so these three lines build three.
        /// </summary>
        private void Reset()
        {
            _enabled = false;
            ActiveDimLevelMultiplyFactor = 1.0;
            InactiveDimLevelMultiplyFactor = 1.0;
            Mode.Max = LsiViewModelDefaults.Modes.Keys.Max();
            Mode.Min = LsiViewModelDefaults.Modes.Keys.Min();
            Mode.Value = LsiViewModelDefaults.Modes.Keys.First();
            // Both dim levels range 0 to 13; the active level starts at the top, 13, and the
            // inactive one at 8.
            ActiveDimLevel.Max = 13;
            ActiveDimLevel.Min = 0;
            ActiveDimLevel.Value = 13;
            InactiveDimLevel.Max = 13;
            InactiveDimLevel.Min = 0;
            InactiveDimLevel.Value = 8;
            // Polarity is limited to 0 or 1 and starts at 1.
            Polarity.Max = 1;
            Polarity.Min = 0;
            Polarity.Value = 1;
            // Fade times range 0 to 15 and delays 0 to 255, all starting at 0.
            FadeOnTime.Max = 15;
            FadeOnTime.Min = 0;
            FadeOnTime.Value = 0;
            HoldOffDelay.Max = 255;
            HoldOffDelay.Min = 0;
            HoldOffDelay.Value = 0;
            FadeOffTime.Max = 15;
            FadeOffTime.Min = 0;
            FadeOffTime.Value = 0;
            SwitchOffDelay.Max = 255;
            SwitchOffDelay.Min = 0;
            SwitchOffDelay.Value = 0;
            // No range is set for the bool parameter, only its start value.
            EnableOutputOff.Value = false;
        }
        #endregion

        #region Inner classes

        /// <summary>
        /// Both InitializeParameterDictionary and the typed getters read these properties, so a
        /// changed string changes the key in both places. Several keys differ from their property
        /// names, for example ActiveDimLevel is stored under DimLevelL1.
        /// </summary>
        private static class ParameterKeys
        {
            public static string ModeKey
            {
                get { return "Mode"; }
            }

            public static string ActiveDimLevelKey
            {
                get { return "DimLevelL1"; }
            }

            public static string InactiveDimLevelKey
            {
                get { return "DimLevelL2"; }
            }

            public static string PolarityKey
            {
                get { return "Polarity"; }
            }

            public static string FadeOnTimeKey
            {
                get { return "TimeFadeOn"; }
            }

            public static string HoldOffDelayKey
            {
                get { return "TimeHoldOff"; }
            }

            public static string FadeOffTimeKey
            {
                get { return "TimeFadeOff"; }
            }

            public static string SwitchOffDelayKey
            {
                get { return "TimeDelayOff"; }
            }

            public static string EnableOutputOffKey
            {
                get { return "EnableOff"; }
            }
        }
        #endregion
    }
}
