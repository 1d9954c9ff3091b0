using System;

using FeatureGenerics.ViewModel;

namespace FeatureOccupancyDaylight
{
    /// <summary>
    /// This view model is for editing the Occupancy Daylight Values feature.
    /// </summary>
    public sealed class OccupancyDaylightViewModel : OccupancyDaylightViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OccupancyDaylightViewModel"/> class.
        /// </summary>
        /// <param name="featureId">The ID of the feature managed by the script.</param>
        /// <param name="readableName">The readable name of the feature managed by the script.</param>
        /// <param name="featureVersion">The <see cref="Version"/> of the feature implementation specified by the script.</param>
        /// <param name="featureIdExtension">
        /// The extension ID (if any) of the feature managed by the script.
        /// When set to <c>null</c> indicates that the feature has no extension specified for it.
        /// </param>
        public OccupancyDaylightViewModel(
            string featureId,
            string readableName,
            int featureVersion = 1,
            int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Subscription happens after the base constructor, so the events are wired once the
            // base data is set up.
            SubscribeEvents();
        }

        /// <summary>
        /// Copies over the values from the given <paramref name="model"/> instance into the current <see cref="FeatureViewModel"/> instance.
        /// </summary>
        /// <param name="model">
        /// The <see cref="FeatureViewModel"/> instance to copy the values from.
        /// </param>
        public override void Copy(FeatureViewModel model)
        {
            // Events are detached during the copy so that setting each copied value does not raise
            // a separate change notification.
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            // A single change notification is raised after all values are copied and events are
            // reattached, so listeners see the finished state once.
            this.InvokeViewModelChanged(false);
        }
    }
}
