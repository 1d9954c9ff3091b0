/*
 * Holds a line switch feature's settings as named, bounded parameters for editing, along with
 * defaults, cloning, copying and comparison. The constructor first builds the parameter
 * dictionary, then sets a range and a value on each entry. The typed properties reach those
 * entries by key and cast them. Clone and Copy carry two things: the parameters, through the base
 * class, and four display flags that live outside the dictionary. The two equality methods divide
 * the work, one covering device-facing values and the other those flags.
 */
using System.Collections.Generic;

using DeviceLayerInterface;

using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureLineSwitch
{
    public class LineSwitchViewModelData: FeatureViewModel
    {
        #region Parameters

        /// <summary>
        /// Keys shared by the dictionary built in InitializeParameterDictionary, the typed
        /// accessors and the comparison exclusion list; an accessor whose key is missing from the
        /// dictionary throws on lookup.
        /// </summary>
        static class ParameterKeys
        {
            public static string LowVoltageLevelKey { get { return "LowVoltageLevel"; } }
            public static string HighVoltageLevelKey { get { return "HighVoltageLevel"; } }
            public static string MinDimLevelKey { get { return "MinDimLevel"; } }
            public static string FadeOnTimeKey { get { return "FadeOnTime"; } }
            public static string FadeOffTimeKey { get { return "FadeOffTime"; } }
            public static string SwitchOffDelayTimeKey { get { return "SwitchOffDelayTime"; } }
            public static string LevelTwoSwitchOffDelayTimeKey { get { return "LevelTwoSwitchOffDelayTime"; } }
            public static string LevelTwoKey { get { return "LevelTwo"; } }
            public static string LevelTwoEnabledKey { get { return "LevelTwoEnabled"; } }
        }

        /// <summary>
        /// Each accessor looks up its key on every call and casts to the stored type, so
        /// LevelTwoEnabled must stay Parameter&lt;bool&gt; and the rest Parameter&lt;int&gt;, or
        /// the cast throws InvalidCastException.
        /// </summary>
        public Parameter<int> HighVoltageLevel { get { return (Parameter<int>)Parameters[ParameterKeys.HighVoltageLevelKey]; } }
        public Parameter<int> LowVoltageLevel { get { return (Parameter<int>)Parameters[ParameterKeys.LowVoltageLevelKey]; } }
        public Parameter<int> MinDimLevel { get { return (Parameter<int>)Parameters[ParameterKeys.MinDimLevelKey]; } }
        public Parameter<int> FadeOnTime { get { return (Parameter<int>)Parameters[ParameterKeys.FadeOnTimeKey]; } }
        public Parameter<int> FadeOffTime { get { return (Parameter<int>)Parameters[ParameterKeys.FadeOffTimeKey]; } }
        public Parameter<int> SwitchOffDelayTime { get { return (Parameter<int>)Parameters[ParameterKeys.SwitchOffDelayTimeKey]; } }
        public Parameter<int> LevelTwoSwitchOffDelayTime { get { return (Parameter<int>)Parameters[ParameterKeys.LevelTwoSwitchOffDelayTimeKey]; } }
        public Parameter<int> LevelTwo { get { return (Parameter<int>)Parameters[ParameterKeys.LevelTwoKey]; } }
        public Parameter<bool> LevelTwoEnabled { get { return (Parameter<bool>)Parameters[ParameterKeys.LevelTwoEnabledKey]; } }
        #endregion

        // Properties
        public bool HasFadeValues { get; set; }
        /// <summary>
        /// These flags sit outside Parameters, so Clone and Copy copy them one by one;
        /// HasFadeValues and HasSecondEnabled start false here and are set by
        /// LineSwitchPropertyMapper.
        /// </summary>
        public bool HasSecondEnabled { get; set; }
        public bool ShowNote2 { get; set; }
        public int Note1HighVoltageMaxValue {get; set;}

        public LineSwitchViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Must run before the defaults below, because every accessor reads from the dictionary
            // this creates and would throw on an empty or null one.
            InitializeParameterDictionary();

            // Defaults used in the case that there are no properties available
            _enabled = true;
            Note1HighVoltageMaxValue = ConstantLookup.GetInt32Constant(30);
            ShowNote2 = true;

            // Upper bounds, and the starting values of the two voltage levels, are read from
            // ConstantLookup; every minimum and every other starting value is zero, and
            // LevelTwoEnabled starts false.
            HighVoltageLevel.Max = ConstantLookup.GetInt32Constant(5);
            HighVoltageLevel.Min = 0;
            HighVoltageLevel.Value = ConstantLookup.GetInt32Constant(31);

            LowVoltageLevel.Max = ConstantLookup.GetInt32Constant(5);
            LowVoltageLevel.Min = 0;
            LowVoltageLevel.Value = ConstantLookup.GetInt32Constant(5);

            MinDimLevel.Max = ConstantLookup.GetInt32Constant(5);
            MinDimLevel.Min = 0;
            MinDimLevel.Value = 0;

            FadeOnTime.Max = ConstantLookup.GetInt32Constant(19);
            FadeOnTime.Min = 0;
            FadeOnTime.Value = 0;

            FadeOffTime.Max = ConstantLookup.GetInt32Constant(19);
            FadeOffTime.Min = 0;
            FadeOffTime.Value = 0;

            SwitchOffDelayTime.Max = ConstantLookup.GetInt32Constant(20);
            SwitchOffDelayTime.Min = 0;
            SwitchOffDelayTime.Value = 0;

            LevelTwoEnabled.Value = false;

            LevelTwoSwitchOffDelayTime.Max = ConstantLookup.GetInt32Constant(32);
            LevelTwoSwitchOffDelayTime.Min = 0;
            LevelTwoSwitchOffDelayTime.Value = 0;

            LevelTwo.Max = ConstantLookup.GetInt32Constant(33);
            LevelTwo.Min = 0;
            LevelTwo.Value = 0;
        }

        /// <summary>
        /// Used by Clone. Like the public constructor it creates the dictionary first, then calls
        /// base.Copy rather than this class's Copy override, so InvokeViewModelChanged is not
        /// raised while cloning.
        /// </summary>
        private LineSwitchViewModelData(LineSwitchViewModelData model) :
            base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            base.Copy(model);
            ShowNote2 = model.ShowNote2;
            HasSecondEnabled = model.HasSecondEnabled;
            HasFadeValues = model.HasFadeValues;
            Note1HighVoltageMaxValue = model.Note1HighVoltageMaxValue;
        }

        // Clone is used to create a clone for the sandbox against the MVP.
        // It needs to know how to a make a deep copy of itself.
        public override object Clone()
        {
            return new LineSwitchViewModelData(this);
        }

        /// <summary>
        /// Tests equality against another instance of IFeatureViewModelData
        /// </summary>
        /// <param name="other">Other IFeatureViewModelData</param>
        /// <param name="compareEnable">True if Enabled should be compared.</param>
        /// <param name="compareConfiguration">True if comparing configuration.</param>
        /// <returns>True if equal</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable = false, bool compareConfiguration = false)
        {
            // Any other type, including null, compares unequal rather than throwing.
            var otherLineSwitch = other as LineSwitchViewModelData;
            if (otherLineSwitch == null)
            {
                return false;
            }
            // HasEnabled and FeatureVersion always count, while FeatureEnabled and the parameters
            // count only when their flags are set; for example, two models differing only in
            // FeatureEnabled are equal when compareEnable is false.
            bool baseEquals = HasEnabled == otherLineSwitch.HasEnabled
                && FeatureVersion == otherLineSwitch.FeatureVersion;

            // For FeatureEnabled values, only compare if we are asked to.
            baseEquals &= !compareEnable || FeatureEnabled == otherLineSwitch.FeatureEnabled;

            // For Parameter values, only compare if we are asked to.
            if (compareConfiguration)
            {
                // MinDimLevel is left out of the comparison, so models that differ only in that
                // value still compare equal.
                baseEquals &= ParametersAreEqualExcept(new List<string> { ParameterKeys.MinDimLevelKey }, otherLineSwitch);
            }
            return baseEquals;
        }

        /// <summary>
        /// Copies from another line switch view model
        /// </summary>
        /// <param name="model">Line switch view model data</param>
        public override void Copy(FeatureViewModel model)
        {
            // Unlike the equality methods, a wrong type or null here throws ArgumentException
            // instead of returning.
            var otherLineSwitch = model as LineSwitchViewModelData;
            if (otherLineSwitch == null)
            {
                throw new System.ArgumentException(FeatureLineSwitchStrings.ViewModel_ModelCastIncorrect);
            }
            else
            {
                ShowNote2 = otherLineSwitch.ShowNote2;
                HasSecondEnabled = otherLineSwitch.HasSecondEnabled;
                HasFadeValues = otherLineSwitch.HasFadeValues;
                Note1HighVoltageMaxValue = otherLineSwitch.Note1HighVoltageMaxValue;
                base.Copy(model);

                // Listeners are notified only after both the flags and the base data have been
                // copied, so they see the finished state.
                InvokeViewModelChanged(false);
            }
        }

        /// <summary>
        /// Compares ShowNote2, Note1HighVoltageMaxValue and HasFadeValues only; neither
        /// HasSecondEnabled nor any parameter affects the result.
        /// </summary>
        public override bool ExtendedEquals(FeatureViewModel other)
        {
            var otherLineSwitch = other as LineSwitchViewModelData;
            if (otherLineSwitch == null)
            {
                return false;
            }
            if (ShowNote2 != otherLineSwitch.ShowNote2)
            {
                return false;
            }
            if (Note1HighVoltageMaxValue != otherLineSwitch.Note1HighVoltageMaxValue)
            {
                return false;
            }
            if (HasFadeValues != otherLineSwitch.HasFadeValues)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces Parameters with a new dictionary of nine entries, discarding any earlier
        /// values, which is why both constructors call it before setting defaults or copying;
        /// LevelTwoEnabled has no unit and the others are marked seconds or percentage.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {          
            Parameters = new Dictionary<string, Parameter>()
            {
                    {ParameterKeys.LevelTwoEnabledKey,new Parameter<bool>(ParameterKeys.LevelTwoEnabledKey)},
                    {ParameterKeys.SwitchOffDelayTimeKey,new Parameter<int>(ParameterKeys.SwitchOffDelayTimeKey){Unit = FeatureGenericStrings.ViewModel_Seconds}},
                    {ParameterKeys.FadeOffTimeKey,new Parameter<int>(ParameterKeys.FadeOffTimeKey){Unit = FeatureGenericStrings.ViewModel_Seconds}},
                    {ParameterKeys.FadeOnTimeKey,new Parameter<int>(ParameterKeys.FadeOnTimeKey){Unit = FeatureGenericStrings.ViewModel_Seconds}},
                    {ParameterKeys.MinDimLevelKey,new Parameter<int>(ParameterKeys.MinDimLevelKey){Unit = FeatureGenericStrings.ViewModel_Percentage}},
                    {ParameterKeys.LowVoltageLevelKey,new Parameter<int>(ParameterKeys.LowVoltageLevelKey){Unit = FeatureGenericStrings.ViewModel_Percentage}},
                    {ParameterKeys.HighVoltageLevelKey,new Parameter<int>(ParameterKeys.HighVoltageLevelKey){Unit = FeatureGenericStrings.ViewModel_Percentage}},
                    {ParameterKeys.LevelTwoSwitchOffDelayTimeKey,new Parameter<int>(ParameterKeys.LevelTwoSwitchOffDelayTimeKey){Unit = FeatureGenericStrings.ViewModel_Seconds}},
                    {ParameterKeys.LevelTwoKey,new Parameter<int>(ParameterKeys.LevelTwoKey){Unit = FeatureGenericStrings.ViewModel_Percentage}},
            };
        }
    }
}
