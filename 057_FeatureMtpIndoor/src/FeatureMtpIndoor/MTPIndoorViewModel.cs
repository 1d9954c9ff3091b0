/*
 * Watches seven model parameters and reacts to each change by running ValidateAndCorrect, in some
 * cases InitMinMaxDefaults, and then a property-changed notification named after the changed
 * parameter. A flag makes SubscribeEvents and UnsubscribeEvents safe to call repeatedly. The
 * resistance, beta, LED engine and selected-resistance handlers detach every handler while they
 * correct, so parameter changes made during that step do not re-enter these handlers. Copy also
 * detaches while it overwrites values, then raises a single view-model-changed notification.
 */
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;
using System;

namespace FeatureMtpIndoor
{
    /// <summary>
    /// MTP indoor ViewModel
    /// </summary>
    public class MTPIndoorViewModel : MTPIndoorViewModelData
    {
        /// <summary>
        /// Without this flag, a second SubscribeEvents call would attach each handler twice, so one
        /// parameter change would run its handler twice.
        /// </summary>
        private bool _subscribed;

        #region CONSTRUCTS/DESTRUCT
        /// <summary>
        /// CTR
        /// </summary>
        /// <param name="featureId">Feature ID</param>
        /// <param name="readableName">Feature name</param>
        /// <param name="modelValidator">Validator of the model</param>
        /// <param name="modelCorrector">Correcter of the model</param>
        /// <param name="featureVersion">The feature implementation version</param>
        /// <param name="featureIdExtension">
        /// Extension to the feature id or null if feature id doesn't have an extension.
        /// The feature id consists of the id and optionally: '.'+extension
        /// </param>
        public MTPIndoorViewModel(string featureId, string readableName,
            ViewModelValidator.ValidateModel modelValidator, ViewModelValidator.CorrectModel modelCorrector,
            int featureVersion = 1, int? featureIdExtension = null) :
            base(featureId, readableName, modelValidator, modelCorrector, featureVersion, featureIdExtension)
        {
            // Subscribing here makes the handlers live from construction, so the seven parameters
            // looked up in SubscribeEvents need to be in Parameters once the base constructor
            // returns.
            SubscribeEvents();
        }
        #endregion

        /// <summary>
        /// Copy the given model to this model
        /// </summary>
        /// <param name="model">The model to copy</param>
        public override void Copy(FeatureViewModel model)
        {
            // Detaching first keeps the per-parameter handlers quiet while base.Copy overwrites
            // values; the single InvokeViewModelChanged afterwards reports the whole change
            // instead.
            UnsubscribeEvents();
            base.Copy(model);
            // SubscribeEvents looks the parameters up again, so the handlers attach to whatever
            // Parameters holds after the copy.
            SubscribeEvents();
            InvokeViewModelChanged();
        }

        /// <summary>
        /// Hooks all the FeatureViewModel events handlers
        /// </summary>
        public override void SubscribeEvents()
        {
            //Stop if already subscribed
            if (_subscribed)
                return;
            // The lookup order differs from UnsubscribeEvents, but each key is paired with the
            // same handler in both methods.
            var betaParameter = Parameters[MTPIndoorParameters.Betavalue];
            var scheduleParameter = Parameters[MTPIndoorParameters.Schedule];
            var resistanceParameter = Parameters[MTPIndoorParameters.Resistancevalue];
            var resistanceDistanceParameter = Parameters[MTPIndoorParameters.MinValueDistance];
            var ledLightEnginesEnabled = Parameters[MTPIndoorParameters.LedLightEnginesEnabled];
            var turnOffPointParameter = Parameters[MTPIndoorParameters.HasTurnOffPoint];
            var selectedResistanceValue = Parameters[MTPIndoorParameters.SelectedResistance];



            //Subscribe
            scheduleParameter.ParameterChanged += ModelParameter_ScheduleParameter_Changed;
            betaParameter.ParameterChanged += ModelParameter_Beta_Changed;
            turnOffPointParameter.ParameterChanged += ModelParameter_TurnOffPoint_Changed;
            selectedResistanceValue.ParameterChanged += ModelParameter_SelectedResistance_Changed;
            resistanceParameter.ParameterChanged += ModelParameter_Resistance_Changed;
            ledLightEnginesEnabled.ParameterChanged += ModelParameter_LedLightEngines_Changed;
            resistanceDistanceParameter.ParameterChanged += ModelParamater_MinValueDistance_Changed;

            // The flag is set only after all seven handlers are attached.
            _subscribed = true;
        }

        /// <summary>
        /// Removes the subscription to all the FeatureViewModel events handlers
        /// </summary>
        public override void UnsubscribeEvents()
        {
            //Stop if already unsubscribed
            if (!_subscribed)
                return;

            // Each key and handler here must match its pairing in SubscribeEvents, because
            // removing a different handler or from a different parameter leaves the original one
            // attached.
            var scheduleParameter = Parameters[MTPIndoorParameters.Schedule];
            var betaParameter = Parameters[MTPIndoorParameters.Betavalue];
            var turnOffPointParameter = Parameters[MTPIndoorParameters.HasTurnOffPoint];
            var selectedResistance = Parameters[MTPIndoorParameters.SelectedResistance];
            var resistance = Parameters[MTPIndoorParameters.Resistancevalue];
            var ledLightEnginesEnabled = Parameters[MTPIndoorParameters.LedLightEnginesEnabled];
            var resistanceDistanceParameter = Parameters[MTPIndoorParameters.MinValueDistance];


            //Unsubscribe
            scheduleParameter.ParameterChanged -= ModelParameter_ScheduleParameter_Changed;
            betaParameter.ParameterChanged -= ModelParameter_Beta_Changed;
            turnOffPointParameter.ParameterChanged -= ModelParameter_TurnOffPoint_Changed;
            selectedResistance.ParameterChanged -= ModelParameter_SelectedResistance_Changed;
            resistance.ParameterChanged -= ModelParameter_Resistance_Changed;
            ledLightEnginesEnabled.ParameterChanged -= ModelParameter_LedLightEngines_Changed;
            resistanceDistanceParameter.ParameterChanged -= ModelParamater_MinValueDistance_Changed;

            _subscribed = false;
        }

        /// <summary>
        /// Handlers stay attached here, so if the correction changes another watched parameter,
        /// that parameter's handler runs nested inside this one.
        /// </summary>
        private void ModelParamater_MinValueDistance_Changed(object sender, EventArgs e)
        {
            ValidateAndCorrect();
            InvokePropertyChanged(MTPIndoorParameters.MinValueDistance);
        }

        /// <summary>
        /// Handlers are reattached before InitMinMaxDefaults, so any watched parameter it changes
        /// fires its handler. The beta handler instead resets defaults while detached.
        /// </summary>
        private void ModelParameter_Resistance_Changed(object sender, EventArgs eventArgs)
        {
            UnsubscribeEvents();
            ValidateAndCorrect();
            SubscribeEvents();
            InitMinMaxDefaults();
            InvokePropertyChanged(MTPIndoorParameters.Resistancevalue);
        }

        /// <summary>
        /// Both the correction and the min/max reset run while detached, so neither can trigger a
        /// nested handler.
        /// </summary>
        private void ModelParameter_Beta_Changed(object sender, EventArgs eventArgs)
        {
            UnsubscribeEvents();
            ValidateAndCorrect();
            InitMinMaxDefaults();
            this.SubscribeEvents();
            InvokePropertyChanged(MTPIndoorParameters.Betavalue);
        }

        /// <summary>
        /// Handlers stay attached during this correction, so nested handler calls are possible, as
        /// with the minimum value distance.
        /// </summary>
        private void ModelParameter_ScheduleParameter_Changed(object sender, EventArgs eventArgs)
        {
            ValidateAndCorrect();
            InvokePropertyChanged(MTPIndoorParameters.Schedule);
        }

        /// <summary>
        /// Only correction and notification run here, with no min/max reset.
        /// </summary>
        private void ModelParameter_TurnOffPoint_Changed(object sender, EventArgs eventArgs)
        {
            ValidateAndCorrect();
            InvokePropertyChanged(MTPIndoorParameters.HasTurnOffPoint);
        }

        /// <summary>
        /// Detached only for the correction; min/max defaults are left unchanged.
        /// </summary>
        private void ModelParameter_LedLightEngines_Changed(object sender, EventArgs eventArgs)
        {
            UnsubscribeEvents();
            ValidateAndCorrect();
            SubscribeEvents();
            InvokePropertyChanged(MTPIndoorParameters.LedLightEnginesEnabled);
        }

        /// <summary>
        /// Defaults are reset before validation, so ValidateAndCorrect checks the model against the
        /// fresh min/max values for the newly selected resistance.
        /// </summary>
        private void ModelParameter_SelectedResistance_Changed(object sender, EventArgs eventArgs)
        {
            UnsubscribeEvents();
            InitMinMaxDefaults();
            ValidateAndCorrect();
            this.SubscribeEvents();
            InvokePropertyChanged(MTPIndoorParameters.SelectedResistance);
        }
    }
}
