using System;
using FeatureGenerics.ViewModel;
using FeaturesHandler.Activity;
using FeaturesHandler.ViewModel;

namespace FeaturesHandler.ViewModel
{
    /// <summary>
    /// Describes the energy meter value (with constant ordering, the display text names, units, the decimal digits and the displayable value) which can be shown in the MTP frame.
    /// </summary>
    public class EnergyMeterValue
    {
        /// <summary>
        /// The display name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The display unit.
        /// </summary>
        public string DisplayUnit { get; set; }

        /// <summary>
        /// The displayed number of decimals.
        /// </summary>
        public int DisplayNumberOfDecimalDigits { get; set; }

        /// <summary>
        /// The displayed value.
        /// </summary>
        public ulong? DisplayValue { get; set; }
    }

    /// <summary>
    /// Represents the MTP outdoor view model.
    /// </summary>
    /// <seealso cref="MTPOutdoorViewModelData" />
    public sealed class MTPOutdoorViewModel : MTPOutdoorViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MTPOutdoorViewModel" /> class.
        /// </summary>
        /// <param name="featureId">Feature Id.</param>
        /// <param name="readableName">Name of the readable.</param>
        /// <param name="featureVersion">The feature Version.</param>
        /// <param name="featureIdExtension">Optional feature id extension for certain feature types.</param>
        public MTPOutdoorViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Handlers are attached once the base constructor has built the parameter dictionary,
            // so changing the resistance or schedule re-runs the limits and validation.
            SubscribeEvents();
        }

        /// <summary>
        /// Copies the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        public override void Copy(FeatureViewModel model)
        {
            // Base Copy overwrites the parameters, so the handlers are detached first and no
            // partial copy triggers limit updates or corrections.
            UnsubscribeEvents();
            base.Copy(model);
            // Reattaches to the parameters in the dictionary as it stands after copying.
            SubscribeEvents();
            InvokeViewModelChanged(false);
        }

        /// <summary>Subscribes the events.</summary>
        public override void SubscribeEvents()
        {
            // These keys must exist in the dictionary, or the lookup throws;
            // InitializeParameterDictionary creates both.
            Parameters[MTPOutdoorParameters.SelectedResistance].ParameterChanged += ValidateResistance;
            Parameters[MTPOutdoorParameters.Schedule].ParameterChanged += ValidateSchedule;
        }

        /// <summary>Unsubscribes the events.</summary>
        public override void UnsubscribeEvents()
        {
            Parameters[MTPOutdoorParameters.SelectedResistance].ParameterChanged -= ValidateResistance;
            Parameters[MTPOutdoorParameters.Schedule].ParameterChanged -= ValidateSchedule;
        }

        /// <summary>
        /// Updates the limits for the selected resistance and validates the model.
        /// </summary>
        /// <param name="sender">The Sender.</param>
        /// <param name="eventArgs">The event args.</param>
        private void ValidateResistance(object sender, EventArgs eventArgs)
        {
            // The limits must be recalculated before validation, so correction clamps the schedule
            // against the new resistance's range.
            UpdateResistanceDependentLimits();
            base.ValidateAndCorrect();
            InvokePropertyChanged(MTPOutdoorParameters.SelectedResistance);
        }

        /// <summary>
        /// Schedule edits do not change the resistance, so the limits stay as they are and only
        /// validation runs.
        /// </summary>
        private void ValidateSchedule(object sender, EventArgs e)
        {
            base.ValidateAndCorrect();
            InvokePropertyChanged(MTPOutdoorParameters.Schedule);
        }
    }
}
