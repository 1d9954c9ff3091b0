using System.Collections.Generic;
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;

namespace FeatureLumiStep
{
    /// <summary>
    /// This sealed model subscribes to its events and stops listening while a copy is made.
    /// </summary>
    public sealed class LumiStepViewModel : LumiStepViewModelData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LumiStepViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <param name="model"></param>
        public override void Copy(FeatureViewModel model)
        {
            // Events are turned off so that copying parameters does not raise a change
            // notification for each value, and a single notification is sent once the copy is
            // done.
            UnsubscribeEvents();

            base.Copy(model);

            SubscribeEvents();

            InvokeViewModelChanged(false);
        }
    }

    /// <summary>
    /// View model for LumiStep.
    /// </summary>
    public class LumiStepViewModelData : FeatureViewModel
    {
        /// <summary>
        /// New LumiStep view model based Parameters and Values from the LumiStepViewModelData class
        /// </summary>
        public LumiStepViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The parameters must exist before the values and limits below are set on them.
            InitializeParameterDictionary();
            _enabled = true;

            // The first entry in Configurations is the default period, and the smallest and
            // largest keys give the allowed range. With the current data that is 16, in the range
            // 6 to 16.
            Dictionary<int, string> configurations = LumiStepViewModelDefaults.Configurations;

            // Configurations
            ((Parameter<int>) Parameters[ParameterNames.DimPeriodKey]).Value = configurations.Keys.First();
            ((Parameter<int>) Parameters[ParameterNames.DimPeriodKey]).Min = configurations.Keys.Min();
            ((Parameter<int>) Parameters[ParameterNames.DimPeriodKey]).Max = configurations.Keys.Max();

            ((Parameter<int>) Parameters[ParameterNames.DimLevelKey]).Value = 1;
            ((Parameter<int>) Parameters[ParameterNames.DimLevelKey]).Min = 0;
            ((Parameter<int>) Parameters[ParameterNames.DimLevelKey]).Max = 100;

            // The validate and correct delegates are set up the same way in both constructors, so
            // a clone checks itself the same way as the original.
            ValidateModelDelegate = LumiStepModelValidator.ValidateFeatureModel;
            CorrectModelDelegate = LumiStepModelValidator.ValidateModel;
        }

        /// <summary>
        /// Constructor to deep clone the Model
        /// </summary>
        /// <param name="model">Model to clone</param>
        private LumiStepViewModelData(LumiStepViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            ValidateModelDelegate = LumiStepModelValidator.ValidateFeatureModel;
            CorrectModelDelegate = LumiStepModelValidator.ValidateModel;
            InitializeParameterDictionary();
            // Parameters are built first so that base.Copy has keys to copy the values into.
            base.Copy(model);
        }

        /// <summary>
        /// Parameter used to define the dim period
        /// </summary>
        public Parameter<int> DimPeriod
        {
            get { return ((Parameter<int>) Parameters[ParameterNames.DimPeriodKey]); }
        }

        /// <summary>
        /// Parameter used to define the dim level
        /// </summary>
        public Parameter<int> DimLevel
        {
            get { return ((Parameter<int>) Parameters[ParameterNames.DimLevelKey]); }
        }

        private static class ParameterNames
        {
            public static string DimPeriodKey
            {
                get { return "DimPeriod"; }
            }

            public static string DimLevelKey
            {
                get { return "DimLevel"; }
            }
        }

        /// <summary>
        /// Only the enabled flag is taken from the device defaults, and a null value would throw
        /// here.
        /// </summary>
        internal ILumiStepDeviceSpecificDefaults DeviceDefaults
        {
            set
            {
                // These are the things that need to host defaults.
                _enabled = value.Enabled;
            }
        }

        /// <summary>
        /// Clone
        /// </summary>
        public override object Clone()
        {
            return new LumiStepViewModelData(this);
        }

        /// <summary>
        /// Compares the current model to a device model
        /// </summary>
        /// <param name="other">New view model</param>
        /// <param name="compareEnable">Compare enable hash code</param>
        /// <param name="compareConfiguration">Compare configuration parameters</param>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            LumiStepViewModelData viewModel = other as LumiStepViewModelData;
            if (viewModel == null)
            {
                return false;
            }

            // EqualsWithParams is handed the original argument. The cast above only rules out
            // other model types.
            return (EqualsWithParams(other, compareEnable, compareConfiguration));
        }

        /// <summary>
        /// Copy
        /// </summary>
        /// <param name="model"></param>
        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            InvokeViewModelChanged(false);
        }

        /// <summary>
        ///Initializes the Parameter dictionary
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // These keys must match ParameterNames, because the DimPeriod and DimLevel properties
            // cast them to Parameter<int>.
            Dictionary<string, Parameter> values = new Dictionary<string, Parameter>();

            // The dim period.
            values.Add(ParameterNames.DimPeriodKey, new Parameter<int>(ParameterNames.DimPeriodKey, Strings.DimPeriodLabel)
            {
                Unit = FeatureGenericStrings.ViewModel_Hours
            });

            // The dim level.
            values.Add(ParameterNames.DimLevelKey, new Parameter<int>(ParameterNames.DimLevelKey, Strings.DimLevelLabel)
            {
                Unit = FeatureGenericStrings.ViewModel_Percentage
            });

            Parameters = values;
        }
    }
}
