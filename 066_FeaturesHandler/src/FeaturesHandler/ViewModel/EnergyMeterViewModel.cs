using System;
using FeatureGenerics.ViewModel;

namespace FeaturesHandler.ViewModel
{
    /// <summary>
    /// ViewModel for Energy Meter.
    /// </summary>
    /// <seealso cref="EnergyMeterViewModelData" />
    public sealed class EnergyMeterViewModel : EnergyMeterViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnergyMeterViewModel" /> class.
        /// </summary>
        /// <param name="featureId">The feature identifier.</param>
        /// <param name="readableName">The readable name.</param>
        /// <param name="featureVersion">The feature version.</param>
        /// <param name="featureIdExtension">The feature identifier extension.</param>
        public EnergyMeterViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Change events are attached at construction so edits made after creation are
            // reported.
            this.SubscribeEvents();
        }

        /// <summary>
        /// Copies from the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <exception cref="InvalidCastException">If model is not of the same type as the class.</exception>
        /// <exception cref="ArgumentNullException">If model is null.</exception>
        public override void Copy(FeatureViewModel model)
        {
            // Events are detached first so that base.Copy can overwrite every field without
            // sending one change notification per property.
            this.UnsubscribeEvents();
            base.Copy(model);
            // A single change notification is raised once the copy is complete, and false is
            // passed through to InvokeViewModelChanged.
            this.InvokeViewModelChanged(false);
            // Events are attached again so that later edits to the copied model are still
            // reported.
            this.SubscribeEvents();
        }
    }
}
