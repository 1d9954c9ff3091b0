using FeatureGenerics.ViewModel;
using static Utility.FeatureSet;

namespace FeatureStepDimming
{
    /// <summary>
    /// View model for Step Dimming that keeps its event subscriptions while copying.
    /// </summary>
    public sealed partial class StepDimmingViewModel : StepDimmingViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StepDimmingViewModel"/> class.
        /// </summary>
        /// <param name="featureId">Id of the feature.</param>
        /// <param name="readableName">Name of the feature.</param>
        /// <param name="featureVersion">The feature version.</param>
        /// <param name="featureIdExtension">An extension of the feature Id for cases when multiple instances of the same feature is supported.</param>
        public StepDimmingViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        /// <summary>
        /// Copy content from another view model of the same type as this view model.
        /// </summary>
        /// <param name="model">Another view model from which properties should be copied (of the same type as this view model).</param>
        public override void Copy(FeatureViewModel model)
        {
            // Events are detached while the base copy rewrites parameters, so subscribers are not
            // fired once per copied value; they are reattached and a single change notification is
            // raised afterwards.
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            InvokeViewModelChanged(false);
        }
    }

    /// <summary>
    /// View model for Step Dimming.
    /// </summary>
    public class StepDimmingViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StepDimmingViewModelData"/> class.
        /// </summary>
        /// <param name="featureId">Id of the feature.</param>
        /// <param name="readableName">Name of the feature.</param>
        /// <param name="featureVersion">The feature version.</param>
        /// <param name="featureIdExtension">An extension of the feature Id for cases when multiple instances of the same feature is supported.</param>
        public StepDimmingViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            InitializeParameterDictionary();
            InitializeDefaultValues();
        }

        /// <summary>
        /// Used only by Clone. Unlike the public constructor it skips the default values, because
        /// base.Copy overwrites them with the source model's state.
        /// </summary>
        private StepDimmingViewModelData(StepDimmingViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            base.Copy(model);
        }
        /// <summary>
        /// Gets the step dimming mode used by the driver.
        /// </summary>
        public Parameter<byte> Mode
        {
            get { return (Parameter<byte>)Parameters[StepDimming.Mode]; }
        }

        /// <summary>
        /// Gets the active dimming level used when step dimming mode is Bi-level.
        /// </summary>
        public Parameter<byte> BiLevelActiveDimLevel
        {
            get { return (Parameter<byte>)Parameters[StepDimming.BiLevelActiveDimLevel]; }
        }

        /// <summary>
        /// Gets the active dimmimg level used for Tri-level line level 1.
        /// </summary>
        public Parameter<byte> TriLevelLine1ActiveDimLevel
        {
            get { return (Parameter<byte>)Parameters[StepDimming.TriLevelLine1ActiveDimLevel]; }
        }

        /// <summary>
        /// Gets the active dimming level used for Tri-level line level 2.
        /// </summary>
        public Parameter<byte> TriLevelLine2ActiveDimLevel
        {
            get { return (Parameter<byte>)Parameters[StepDimming.TriLevelLine2ActiveDimLevel]; }
        }

        /// <summary>
        /// Returns the unsealed data type rather than StepDimmingViewModel, so the clone carries no
        /// event subscriptions.
        /// </summary>
        public override object Clone()
        {
            return new StepDimmingViewModelData(this);
        }

        /// <summary>
        /// Method for comparing this view model with an other view model to see if they are equal.
        /// </summary>
        /// <param name="other">An other view model.</param>
        /// <param name="compareEnable">Indicate if Enable property values is included in the comparison</param>
        /// <param name="compareConfiguration">Indicate if configuration parameter values is included in the comparison</param>
        /// <returns>True if the view models are equal.</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // A model of any other type is never equal, even when the feature ids match.
            var stepDimmingModel = other as StepDimmingViewModelData;
            if (stepDimmingModel == null)
            {
                return false;
            }

            // FeatureVersion and HasEnabled are always compared; FeatureEnabled only when
            // compareEnable is set. Parameter values are left to EqualsWithParams.
            bool isEqual = FeatureVersion == stepDimmingModel.FeatureVersion && HasEnabled == stepDimmingModel.HasEnabled;
            if (compareEnable)
            {
                isEqual &= FeatureEnabled == stepDimmingModel.FeatureEnabled;
            }
            isEqual &= EqualsWithParams(stepDimmingModel, compareEnable, compareConfiguration);

            return isEqual;
        }

        /// <summary>
        /// Copy content from another view model of the same type as this view model.
        /// </summary>
        /// <param name="model">Another view model from which properties should be copied (of the same type as this view model).</param>
        public override void Copy(FeatureViewModel model)
        {
            // Verify that the stored view model is the same type as this view model
            var auxCableTypeModel = model as StepDimmingViewModelData;
            // Copying from a different view model type is rejected before any state changes, so
            // this model stays untouched on failure.
            if (auxCableTypeModel == null)
            {
                throw new System.ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelTypeIncorrect);
            }

            base.Copy(model);
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Sealed because the constructors call it; an override in a subclass would run before that
        /// subclass's own constructor.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new System.Collections.Generic.Dictionary<string, Parameter>
                {
                    { StepDimming.Mode, new Parameter<byte>(StepDimming.Mode, Strings.ModeText) },
                    { StepDimming.BiLevelActiveDimLevel, new Parameter<byte>(StepDimming.BiLevelActiveDimLevel, Strings.BiLevelActiveDimLevelText) },
                    { StepDimming.TriLevelLine1ActiveDimLevel, new Parameter<byte>(StepDimming.TriLevelLine1ActiveDimLevel, Strings.TriLevelLine1ActiveDimLevelText) },
                    { StepDimming.TriLevelLine2ActiveDimLevel, new Parameter<byte>(StepDimming.TriLevelLine2ActiveDimLevel, Strings.TriLevelLine2ActiveDimLevelText) }
                };
        }

        /// <summary>
        /// Limits and values come from ResourceTables by index. Mode and each dim level get a Min,
        /// a Max and a default Value, and all three dim levels share the same Min and Max indices.
        /// Each (byte) cast keeps only the low 8 bits of the table value. Device limits applied
        /// later by StepDimmingPropertiesMapper can replace these Min and Max values.
        /// </summary>
        private void InitializeDefaultValues()
        {
            // The feature starts enabled until a device or copied model says otherwise.
            _enabled = true;

            ((Parameter<byte>)Parameters[StepDimming.Mode]).Min = (byte)ResourceTables.GetIntValue(0);
            ((Parameter<byte>)Parameters[StepDimming.Mode]).Max = (byte)ResourceTables.GetIntValue(1);
            ((Parameter<byte>)Parameters[StepDimming.Mode]).Value = (byte)ResourceTables.GetIntValue(0);

            ((Parameter<byte>)Parameters[StepDimming.BiLevelActiveDimLevel]).Min = (byte)ResourceTables.GetIntValue(1);
            ((Parameter<byte>)Parameters[StepDimming.BiLevelActiveDimLevel]).Max = (byte)ResourceTables.GetIntValue(7);
            ((Parameter<byte>)Parameters[StepDimming.BiLevelActiveDimLevel]).Value = (byte)ResourceTables.GetIntValue(8);

            ((Parameter<byte>)Parameters[StepDimming.TriLevelLine1ActiveDimLevel]).Min = (byte)ResourceTables.GetIntValue(1);
            ((Parameter<byte>)Parameters[StepDimming.TriLevelLine1ActiveDimLevel]).Max = (byte)ResourceTables.GetIntValue(7);
            ((Parameter<byte>)Parameters[StepDimming.TriLevelLine1ActiveDimLevel]).Value = (byte)ResourceTables.GetIntValue(9);

            ((Parameter<byte>)Parameters[StepDimming.TriLevelLine2ActiveDimLevel]).Min = (byte)ResourceTables.GetIntValue(1);
            ((Parameter<byte>)Parameters[StepDimming.TriLevelLine2ActiveDimLevel]).Max = (byte)ResourceTables.GetIntValue(7);
            ((Parameter<byte>)Parameters[StepDimming.TriLevelLine2ActiveDimLevel]).Value = (byte)ResourceTables.GetIntValue(10);
        }
    }
}
