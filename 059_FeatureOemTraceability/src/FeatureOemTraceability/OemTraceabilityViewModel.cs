using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureOemTraceability
{
    /// <summary>
    /// OEM Traceability view model.
    /// </summary>
    public sealed class OemTraceabilityViewModel : OemTraceabilityViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the OemTraceabilityViewModel class.
        /// </summary>
        /// <param name="featureId">Feature ID</param>
        /// <param name="readableName">Feature name</param>
        /// <param name="featureVersion">Feature version</param>
        /// <param name="featureIdExtension">Feature ID extension</param>
        public OemTraceabilityViewModel(
           string featureId,
           string readableName,
           int featureVersion = 1,
           int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Subscribed once here; Copy unsubscribes and subscribes again so handlers are not
            // attached twice.
            this.SubscribeEvents();
        }

        /// <summary>
        /// Copy a view model into this one.
        /// </summary>
        /// <param name="model">The view model to be copied</param>
        public override void Copy(FeatureViewModel model)
        {
            // Handlers are detached during the copy so each copied property does not raise its own
            // change event.
            this.UnsubscribeEvents();
            base.Copy(model);
            this.SubscribeEvents();
            // A single change notification follows once all values are in place.
            base.InvokeViewModelChanged(true);
        } 
    }
}
