/*
 * Holds the configuration of a self-contained emergency feature as eight byte parameters in the
 * base class's Parameters dictionary, plus three plain battery and selection properties. The
 * public constructor builds the dictionary, sets the validator delegates and then fills in limits
 * and start values. The private copy constructor, used by Clone, rebuilds an instance without
 * resetting those values. EqualsViewModelFromDevice compares two models and treats battery
 * capacity specially. GetBatteryCapacity turns the current capacity code into a display string,
 * using the table for the current battery type.
 */
using System.Collections.Generic;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;

namespace FeatureSelfContainedEmergency
{
    public class SelfContainedEmergencyViewModelData : FeatureViewModel
    {
        /// <summary>
        /// When true, EqualsViewModelFromDevice also compares EmBatteryCapacity.
        /// InitializeParameterValues sets it to true, so newly built models compare capacity.
        /// </summary>
        public bool EnableManualSelection { get; set; }
        /// <summary>
        /// Battery type as last read from the device by SelfContainedPropertyWriter, which also
        /// copies it into EmBatteryType.
        /// </summary>
        public byte BatteryTypeProperty { get; set; }
        public bool BatteryTypeConfigurableProperty { get; set; }

        private const byte DURATION_TEST_INTERVAL_DEFAULT = 52;
        private const byte DURATION_TEST_INTERVAL_FIXED_MODE = 24;
        private const byte FUNCTION_TEST_INTERVAL_DEFAULT = 7;
        private const byte FUNCTION_TEST_INTERVAL_FIXED_MODE = 28;
        private const byte DURATION_TEST_ACCEPTANCE_TIME_AUSTRALIA_DEFAULT = 90;

        /// <summary>
        /// Read-only views of the private constants; no parameter limit or value in this class is
        /// set from them.
        /// </summary>
        public byte DurationTestIntervalFixedMode
        {
            get { return DURATION_TEST_INTERVAL_FIXED_MODE; }
        }

        public byte FunctionTestIntervalFixedMode
        {
            get { return FUNCTION_TEST_INTERVAL_FIXED_MODE; }
        }

        public byte DurationTestAustraliaDefault
        {
            get { return DURATION_TEST_ACCEPTANCE_TIME_AUSTRALIA_DEFAULT; }
        }

        /// <summary>
        /// Each typed accessor casts the Parameters entry for its key to Parameter&lt;byte&gt;, so
        /// it depends on InitializeParameterDictionary having stored a Parameter&lt;byte&gt; under
        /// that key.
        /// </summary>
        public Parameter<byte> EmOutputPowerPct
        {
            get { return (Parameter<byte>)Parameters[SelfContainedParameters.EmOutputPowerPct]; }
        }

        public Parameter<byte> EmRegion
        {
            get { return (Parameter<byte>)Parameters[SelfContainedParameters.EmRegion]; }
        }

        public Parameter<byte> EmDurationTestAcceptTime
        {
            get { return (Parameter<byte>)Parameters[SelfContainedParameters.EmDurationTestAcceptTime]; }
        }

        public Parameter<byte> EmSelfTestMode
        {
            get { return (Parameter<byte>)Parameters[SelfContainedParameters.EmSelfTestMode]; }
        }

        public Parameter<byte> EmFunctionTestInterval
        {
            get { return (Parameter<byte>)Parameters[SelfContainedParameters.EmFunctionTestInterval]; }
        }

        public Parameter<byte> EmDurationTestInterval
        {
            get { return (Parameter<byte>)Parameters[SelfContainedParameters.EmDurationTestInterval]; }
        }

        public Parameter<byte> EmBatteryType
        {
            get { return (Parameter<byte>)Parameters[SelfContainedParameters.EmBatteryType]; }
        }

        public Parameter<byte> EmBatteryCapacity
        {
            get { return (Parameter<byte>)Parameters[SelfContainedParameters.EmBatteryCapacity]; }
        }

        /// <summary>
        /// Order matters here: InitializeParameterValues goes through the typed accessors, which
        /// read Parameters, so the dictionary must be built first.
        /// </summary>
        public SelfContainedEmergencyViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            this.InitializeParameterDictionary();

            this.ValidateModelDelegate = global::ViewModelValidator.ValidateViewModel;
            this.CorrectModelDelegate = global::ViewModelValidator.ValidateConcreteModel;

            this.InitializeParameterValues();
        }

        /// <summary>
        /// Builds a fresh dictionary and passes it to base.Copy instead of the overriding Copy, so
        /// no change notification is raised. InitializeParameterValues is not called, so no
        /// defaults are set here beyond what base.Copy applies.
        /// </summary>
        private SelfContainedEmergencyViewModelData(SelfContainedEmergencyViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            this.InitializeParameterDictionary();
            base.Copy(model);
            this.EnableManualSelection = model.EnableManualSelection;
            this.BatteryTypeProperty = model.BatteryTypeProperty;
            this.BatteryTypeConfigurableProperty = model.BatteryTypeConfigurableProperty;

            // The delegates are assigned again because this constructor does not run through the
            // public one.
            this.ValidateModelDelegate = global::ViewModelValidator.ValidateViewModel;
            this.CorrectModelDelegate = global::ViewModelValidator.ValidateConcreteModel;
        }

        /// <summary>
        /// Returns a separate instance built by the private copy constructor.
        /// </summary>
        public override object Clone()
        {
            return new SelfContainedEmergencyViewModelData(this);
        }

        /// <summary>
        /// Returns false when other is null or not this type. Every check is joined with &amp;=, so
        /// all of them run and any single mismatch makes the result false.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var model = other as SelfContainedEmergencyViewModelData;

            if (model == null)
            {
                return false;
            }

            bool result = true;

            result &= HasEnabled == model.HasEnabled;
            if (compareEnable)
            {
                result &= FeatureEnabled == model.FeatureEnabled;
            }

            result &= FeatureVersion == model.FeatureVersion;

            // other.Parameters is the same object as model.Parameters, since model is other cast
            // to this type.
            result &= Parameters.Count == other.Parameters.Count;
            {
                if (compareConfiguration)
                {
                    // Battery capacity is left out of the general parameter comparison. It is
                    // checked only when this instance has EnableManualSelection set, so with it
                    // false, two models that differ only in capacity compare equal.
                    result &= BatteryTypeProperty == model.BatteryTypeProperty;
                    result &= BatteryTypeConfigurableProperty == model.BatteryTypeConfigurableProperty;
                    result &= ParametersAreEqualExcept(new List<string>() { SelfContainedParameters.EmBatteryCapacity }, model);
                    if (EnableManualSelection)
                    {
                        result &= EmBatteryCapacity.Value == model.EmBatteryCapacity.Value;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Precondition: model must be a SelfContainedEmergencyViewModelData. Otherwise the cast
        /// below throws InvalidCastException after base.Copy has already run.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);

            var silencedModel = (SelfContainedEmergencyViewModelData)model;
            this.BatteryTypeProperty = silencedModel.BatteryTypeProperty;
            this.BatteryTypeConfigurableProperty = silencedModel.BatteryTypeConfigurableProperty;

            this.EnableManualSelection = silencedModel.EnableManualSelection;

            // Listeners are notified once, after every field has been copied.
            this.InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Replaces Parameters with a newly built dictionary on every call. Dictionary.Add throws
        /// ArgumentException if two keys collide. The method is sealed, so subclasses can't change
        /// the set of keys the typed accessors rely on.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            var parameters = new Dictionary<string, Parameter>();
            // Only the output power and the duration-test acceptance time carry a unit label.
            parameters.Add(SelfContainedParameters.EmOutputPowerPct, new Parameter<byte>(SelfContainedParameters.EmOutputPowerPct, "") { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Percentage });
            parameters.Add(SelfContainedParameters.EmRegion, new Parameter<byte>(SelfContainedParameters.EmRegion, ""));
            parameters.Add(SelfContainedParameters.EmDurationTestAcceptTime, new Parameter<byte>(SelfContainedParameters.EmDurationTestAcceptTime, "") { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Minutes });
            parameters.Add(SelfContainedParameters.EmSelfTestMode, new Parameter<byte>(SelfContainedParameters.EmSelfTestMode, ""));
            parameters.Add(SelfContainedParameters.EmFunctionTestInterval, new Parameter<byte>(SelfContainedParameters.EmFunctionTestInterval, ""));
            parameters.Add(SelfContainedParameters.EmDurationTestInterval, new Parameter<byte>(SelfContainedParameters.EmDurationTestInterval, ""));
            parameters.Add(SelfContainedParameters.EmBatteryCapacity, new Parameter<byte>(SelfContainedParameters.EmBatteryCapacity, ""));
            parameters.Add(SelfContainedParameters.EmBatteryType, new Parameter<byte>(SelfContainedParameters.EmBatteryType, ""));

            Parameters = parameters;
        }

        /// <summary>
        /// Looks up the current capacity code in the table for the current battery type. A code not
        /// in that table falls back to the CodeTable.ct(1) entry, which each of the three capacity
        /// tables defines.
        /// </summary>
        public string GetBatteryCapacity()
        {
            Dictionary<byte, string> capacityOption = GetBatteryCapacityOptions();

            return capacityOption.ContainsKey(EmBatteryCapacity.Value) ? capacityOption[EmBatteryCapacity.Value] : capacityOption[(byte)CodeTable.ct(1)];
        }

        /// <summary>
        /// Picks the capacity table by casting EmBatteryType.Value to BatteryType. Any value other
        /// than Nimh, Nmc or Lfp leaves capacity null, and that null is returned. Each call gets a
        /// newly built dictionary from the defaults class.
        /// </summary>
        public Dictionary<byte, string> GetBatteryCapacityOptions()
        {
            Dictionary<byte, string> capacity = null;
            switch ((BatteryType)EmBatteryType.Value)
            {
                case BatteryType.Nimh:
                    capacity = SelfContainedEmergencyViewModelDefaults.BatteryCapacityForNimhDefaults;
                    break;
                case BatteryType.Nmc:
                    capacity = SelfContainedEmergencyViewModelDefaults.BatteryCapacityForNmcDefaults;
                    break;
                case BatteryType.Lfp:
                    capacity = SelfContainedEmergencyViewModelDefaults.BatteryCapacityForLfpDefaults;
                    break;
            }
            return capacity;
        }

        /// <summary>
        /// Sets Min, Max and a start Value for every parameter, each taken from CodeTable. This
        /// runs only from the public constructor.
        /// </summary>
        private void InitializeParameterValues()
        {
            EmOutputPowerPct.Min = (byte)CodeTable.ct(15);
            EmOutputPowerPct.Max = (byte)CodeTable.ct(16);
            EmOutputPowerPct.Value = (byte)CodeTable.ct(16);

            EmRegion.Min = (byte)CodeTable.ct(1);
            EmRegion.Max = (byte)CodeTable.ct(2);
            EmRegion.Value = (byte)CodeTable.ct(1);

            EmDurationTestAcceptTime.Min = (byte)CodeTable.ct(1);
            EmDurationTestAcceptTime.Max = (byte)CodeTable.ct(17);
            EmDurationTestAcceptTime.Value = (byte)CodeTable.ct(18);

            EmSelfTestMode.Min = (byte)CodeTable.ct(1);
            EmSelfTestMode.Max = (byte)CodeTable.ct(2);
            EmSelfTestMode.Value = (byte)CodeTable.ct(1);

            EmFunctionTestInterval.Min = (byte)CodeTable.ct(1);
            EmFunctionTestInterval.Max = (byte)CodeTable.ct(19);
            EmFunctionTestInterval.Value = (byte)CodeTable.ct(11);

            EmDurationTestInterval.Min = (byte)CodeTable.ct(1);
            EmDurationTestInterval.Max = (byte)CodeTable.ct(20);
            EmDurationTestInterval.Value = (byte)CodeTable.ct(21);

            EmBatteryType.Min = (byte)CodeTable.ct(1);
            EmBatteryType.Max = (byte)CodeTable.ct(3);
            EmBatteryType.Value = (byte)CodeTable.ct(1);

            EmBatteryCapacity.Min = (byte)CodeTable.ct(1);
            EmBatteryCapacity.Max = (byte)CodeTable.ct(0);
            EmBatteryCapacity.Value = (byte)CodeTable.ct(1);

            // Turns on capacity comparison in EqualsViewModelFromDevice for newly created models.
            EnableManualSelection = true;
        }
    }
}
