/*
 * Holds the two settings of the reset command, a lamp-up time in hours and a reset flag, as named
 * parameters. The public constructor builds the parameter dictionary and then sets its ranges and
 * defaults. Clone goes through a private constructor that builds an empty dictionary and copies
 * values from the source. Copy accepts only this type, and equality with device data is delegated
 * to the base parameter comparison.
 */
using System;
using System.Collections.Generic;

using FeatureGenerics.ViewModel;

namespace FeatureResetModulesValuesCommand
{
    public class ResetModulesValuesCommandViewModelData : FeatureViewModel
    {
        public ResetModulesValuesCommandViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            this.InitializeParameterDictionary();
            this.InitParameters();
        }

        /// <summary>
        /// Used only by Clone, so values come from the source model instead of the defaults set by
        /// InitParameters.
        /// </summary>
        private ResetModulesValuesCommandViewModelData(ResetModulesValuesCommandViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            this.InitializeParameterDictionary();
            base.Copy(model);
        }

        /// <summary>
        /// Held in whole hours; the data handler converts to and from seconds.
        /// </summary>
        public Parameter<int> SetLampUpTime => (Parameter<int>)this.Parameters[ParameterKeys.LampUpTimeKey];

        public Parameter<bool> ResetEnabled => (Parameter<bool>)this.Parameters[ParameterKeys.ResetEnabledKey];

        public override object Clone()
        {
            return new ResetModulesValuesCommandViewModelData(this);
        }

        /// <summary>
        /// A null or differently typed model always compares as not equal.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var compare = other as ResetModulesValuesCommandViewModelData;

            return (compare == null) ? false : this.EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Any other model type is rejected with ArgumentException before the base copy runs.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            var newModel = model as ResetModulesValuesCommandViewModelData;

            if (newModel == null)
            {
                throw new ArgumentException("Wrong model type.");
            }

            base.Copy(model);
            this.InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Sealed because both constructors call it. The dictionary keys must match ParameterKeys,
        /// since the typed properties and InitParameters look the parameters up by those keys.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            var parameters = new Dictionary<string, Parameter>();

            parameters.Add(ParameterKeys.LampUpTimeKey, new Parameter<int>(ParameterKeys.LampUpTimeKey, Strings.LampUpTimeTitle) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Hours });
            parameters.Add(ParameterKeys.ResetEnabledKey, new Parameter<bool>(ParameterKeys.ResetEnabledKey, ""));

            this.Parameters = parameters;
        }

        /// <summary>
        /// The lamp-up range is 0 to 65535 hours, and both values start at their zero defaults.
        /// </summary>
        private void InitParameters()
        {
            this.HasEnabled = false;
            ((Parameter<int>)this.Parameters[ParameterKeys.LampUpTimeKey]).Max = 65535;
            ((Parameter<int>)this.Parameters[ParameterKeys.LampUpTimeKey]).Min = 0;
            ((Parameter<int>)this.Parameters[ParameterKeys.LampUpTimeKey]).Value = 0;
            ((Parameter<bool>)this.Parameters[ParameterKeys.ResetEnabledKey]).Value = false;
        }

        /// <summary>
        /// These key strings are the only link between the dictionary entries and the typed
        /// accessors.
        /// </summary>
        private static class ParameterKeys
        {
            public static string LampUpTimeKey => "SetLampUpTime";
            public static string ResetEnabledKey => "ResetEnabled";
        }
    }
}
