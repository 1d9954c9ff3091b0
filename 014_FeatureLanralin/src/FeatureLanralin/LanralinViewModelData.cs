/*
 * Holds the view-model state for a Lanralin feature: one integer parameter in milliamperes, kept
 * in the base Parameters dictionary, plus PWM settings and two paired calibration lists that map
 * values to PWM widths. Each constructor builds the dictionary first, then sets defaults and
 * attaches the validate and correct delegates from LanralinViewModelUpdater. SetModes stores the
 * enabling and default modes and then resets the parameter value from the default mode.
 * CalculatePwmWidth interpolates a width between the paired lists. Clone, Copy, Serialize and the
 * two equality methods let the base framework copy, save and compare instances.
 */
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;
using static FeatureLanralin.LanralinParameters;

namespace FeatureLanralin
{
    public class LanralinViewModelData : FeatureViewModel
    {
        private const int FIXED_PWM_PERIOD = 4000;

        /// <summary>
        /// The current is written to the driver as one 16-bit word.
        /// </summary>
        public const int MIN_LANRALIN_VALUE = 0;
        /// <summary>
        /// 65535, the largest value one unsigned 16-bit word can hold.
        /// </summary>
        public const int MAX_LANRALIN_VALUE = ushort.MaxValue;

        /// <summary>
        /// The feature version whose driver sets the current through a PWM curve of up to four points.
        /// </summary>
        internal const int FIVE_POINT_FEATURE_VERSION_5 = 5;

        #region Public Properties



        /// <summary>
        /// The property name hides the statically imported key, so the key is written as
        /// LanralinParameters.LanralinValue. The cast works because InitializeParameterDictionary
        /// stores a Parameter&lt;int&gt; under that key.
        /// </summary>
        public Parameter<int> LanralinValue => (Parameter<int>)Parameters[LanralinParameters.LanralinValue];

        public List<int> LanralinValues { get; set; } = new List<int>();

        /// <summary>
        /// Cleared in the public constructor and carried over by Clone and Copy.
        /// </summary>
        public bool ShowNtcOnLedSetWarning { get; set; }

        public List<int> PwmWidthValues { get; set; } = new List<int>();

        public LanralinEnablingMode EnablingMode { get; set; }

        public LanralinDefaultMode DefaultMode { get; set; }

        public int NumberOfPoints { get; set; }

        public int PwmWidth { get; set; }

        public int PwmPeriod { get; set; }

        public bool PwmEnabled { get; set; }

        #endregion

        /// <summary>
        /// Aliases share numeric values, so LanralinEnabled equals Enable (0) and LanralinDisabled
        /// equals ExternalRSet (1).
        /// </summary>
        public enum LanralinEnablingMode
        {
            Enable = 0x00,
            ExternalRSet = 0x01,
            LanralinEnabled = Enable,
            LanralinDisabled = ExternalRSet
        };

        /// <summary>
        /// NtcPos3 is the same value as MinimumValue, and Fixed is the same as FixedValue, so each
        /// pair takes the same switch case.
        /// </summary>
        public enum LanralinDefaultMode
        {
            MinimumValue = 0x00, FixedValue = 0x01,
            NtcPos3 = MinimumValue, Fixed = FixedValue
        };

        public LanralinViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Must run before SetLanralinDefaultMode, which reads the Parameters entry that this
            // call creates.
            InitializeParameterDictionary();

            _enabled = false;
            SetLanralinDefaultMode();
            // The lists are still empty and NumberOfPoints is 0 here, so CalculatePwmWidth returns
            // the current PwmWidth, which is the default 0.
            PwmWidth = CalculatePwmWidth();
            ShowNtcOnLedSetWarning = false;
            ValidateModelDelegate = LanralinViewModelUpdater.ApplyLanralinViewModel;
            CorrectModelDelegate = LanralinViewModelUpdater.RefreshLanralinViewModel;
        }

        /// <summary>
        /// Pins the parameter to exactly 0 by setting Min, Max and Value to 0, and applies the
        /// fixed PWM period of 4000.
        /// </summary>
        private void SetLanralinDefaultMode()
        {
            Parameters[LanralinParameters.LanralinValue].Min = 0;
            Parameters[LanralinParameters.LanralinValue].Max = 0;
            Parameters[LanralinParameters.LanralinValue].Value = 0;
            PwmPeriod = FIXED_PWM_PERIOD;
        }

        private LanralinViewModelData(LanralinViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            EnablingMode = model.EnablingMode;
            DefaultMode = model.DefaultMode;
            NumberOfPoints = model.NumberOfPoints;
            PwmPeriod = model.PwmPeriod;
            PwmWidth = model.PwmWidth;
            // The lists are assigned by reference, so the clone and the source share the same list
            // objects.
            LanralinValues = model.LanralinValues;
            PwmWidthValues = model.PwmWidthValues;
            PwmEnabled = model.PwmEnabled;
            ShowNtcOnLedSetWarning = model.ShowNtcOnLedSetWarning;
            ValidateModelDelegate = LanralinViewModelUpdater.ApplyLanralinViewModel;
            CorrectModelDelegate = LanralinViewModelUpdater.RefreshLanralinViewModel;
            // Runs last so the base class copies its own state after the Lanralin fields are set.
            base.Copy(model);
        }
   
        /// <summary>
        /// Returns one top-level item named after ReadableName. It holds the enabled flag followed
        /// by each parameter's serialized form, in dictionary order.
        /// </summary>
        public override List<SerializedFeatureItemData> Serialize()
        {
            var data = new List<SerializedFeatureItemData>();
            var item = new SerializedFeatureItemData(ReadableName, "", "");
            item.ItemValues.Add(new SerializedFeatureItemData(FeatureGenericStrings.ViewModel_Enabled, FeatureEnabled.ToString(), ""));
            foreach (var parameter in Parameters)
            {
                item.ItemValues.Add(parameter.Value.Serialize());
            }
            data.Add(item);
            return data;
        }

        public override object Clone()
        {
            return new LanralinViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var compareWith = other as LanralinViewModelData;
            if (compareWith == null)
            {
                return false;
            }
            // When enable state is compared and both sides are disabled, the configuration is
            // ignored and the models count as equal.
            if (compareEnable && !FeatureEnabled && !compareWith.FeatureEnabled)
            {
                return true;
            }
            return EqualsWithParams(compareWith, compareEnable, compareConfiguration);
        }

        public override void Copy(FeatureViewModel model)
        {
            // This cast throws InvalidCastException if the model is not a LanralinViewModelData.
            var viewModel = (LanralinViewModelData) model;
            ShowNtcOnLedSetWarning = viewModel.ShowNtcOnLedSetWarning;
            NumberOfPoints = viewModel.NumberOfPoints;
            PwmPeriod = viewModel.PwmPeriod;
            PwmWidth = viewModel.PwmWidth;
            LanralinValues = viewModel.LanralinValues;
            PwmWidthValues = viewModel.PwmWidthValues;
            PwmEnabled = viewModel.PwmEnabled;
            base.Copy(model);
            // Notifies listeners only after the base copy, so they see the fully updated state.
            InvokeViewModelChanged(false);
        }

        public override bool ExtendedEquals(FeatureViewModel other)
        {
            var compareWith = other as LanralinViewModelData;
            if (compareWith == null)
            {
                return false;
            }

            if (!(EnablingMode == compareWith.EnablingMode))
                return false;
            return DefaultMode == compareWith.DefaultMode;
        }

        /// <summary>
        /// Sealed, so no subclass can replace it, even though the constructors call it.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            var dict = new Dictionary<string, Parameter>();
            dict.Add(LanralinParameters.LanralinValue, new Parameter<int>(LanralinParameters.LanralinValue, Strings.LocalizedText) { Unit = FeatureGenericStrings.ViewModel_MilliAmpere });
            Parameters = dict;
        }

        internal void SetModes(LanralinEnablingMode enablingMode, LanralinDefaultMode defaultMode)
        {
            EnablingMode = enablingMode;
            UpdateParameters();
            // DefaultMode must be set before the next call, because that call switches on it.
            DefaultMode = defaultMode;
            UpdatePwmWidthValueBasedOnLanralinValue();
        }

        /// <summary>
        /// Interpolates the PWM width for the current LanralinValue between the nearest calibration
        /// points at or below and above it.
        /// </summary>
        internal int CalculatePwmWidth()
        {
            // If either list has fewer than NumberOfPoints entries, or NumberOfPoints is 0, the
            // stored PwmWidth is returned unchanged.
            if (LanralinValues.Count < NumberOfPoints || PwmWidthValues.Count < NumberOfPoints || NumberOfPoints == 0)
                return PwmWidth;

            // Only the first NumberOfPoints entries count. Because FindNextValuesBelow uses <=, a
            // point equal to the current value becomes the lower bound.
            int closeBelowLanralinValue =
                LanralinValues.Take(NumberOfPoints).LastOrDefault(FindNextValuesBelow);
            int closeAboveLanralinValue =
                LanralinValues.Take(NumberOfPoints).FirstOrDefault(FindNextValuesAbove);
            int indexOfBelowLanralinValue = LanralinValues.FindIndex(x => x == closeBelowLanralinValue) > 0
                ? LanralinValues.FindIndex(x => x == closeBelowLanralinValue): 0;
            int indexOfAboveLanralinValue = LanralinValues.FindIndex(x => x == closeAboveLanralinValue) >= 0
                ? LanralinValues.FindIndex(x => x == closeAboveLanralinValue): LanralinValues.Count - 1;

            int closeBelowPwmWidthValue = PwmWidthValues[indexOfBelowLanralinValue];
            int closeAbovePwmWidthValue = PwmWidthValues[indexOfAboveLanralinValue];

            // Uses integer arithmetic, so the result is truncated. Example: values [0,100,200],
            // widths [0,400,800], value 150. Lower bound 100 sits at index 1 and upper bound 200
            // at index 2, giving (150-100)*(800-400)/(200-100)+400 = 600.
            return (LanralinValue.Value - closeBelowLanralinValue) * (closeAbovePwmWidthValue - closeBelowPwmWidthValue)
                   / (closeAboveLanralinValue - closeBelowLanralinValue) + closeBelowPwmWidthValue;
        }

        private void UpdateParameters()
        {
            // Sets the enabled flag to the opposite of HasEnabled.
            _enabled = !HasEnabled;
        }

        /// <summary>
        /// Changes only the parameter value, not PwmWidth. MinimumValue sets it to the parameter's
        /// Min, FixedValue sets it to 0, and any other mode keeps the current value.
        /// </summary>
        private void UpdatePwmWidthValueBasedOnLanralinValue()
        {
            var value = LanralinValue.Value;
            switch (DefaultMode)
            {
                case LanralinDefaultMode.MinimumValue:
                    value = LanralinValue.Min;
                    break;
                case LanralinDefaultMode.FixedValue:
                    value = 0;
                    break;
            }

            LanralinValue.Value = value;
        }
        /// <summary>
        /// Uses a strict &gt;, so the upper bound is the first point strictly above the current
        /// value.
        /// </summary>
        private bool FindNextValuesAbove(int x)
        {
            return x > LanralinValue.Value;
        }

        private bool FindNextValuesBelow(int x)
        {
            return x <= LanralinValue.Value;
        }
    }
}
