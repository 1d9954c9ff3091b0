using FeatureGenerics.ViewModel;

namespace FeatureCloMultiChannel
{
    /// <summary>
    /// View model of the multi channel CLO feature.
    /// </summary>
    public class CloMultiChannelViewModel : CloMultiChannelViewModelData
    {
        /// <summary>
        /// Constructor for the CloMultiChannelViewModel class.
        /// </summary>
        /// <param name="featureId">The feature ID to use for the view model.</param>
        /// <param name="readableName">The readable name to use for the view model.</param>
        /// <param name="featureVersion">The feature version.  This defaults to 1.  This is only used
        /// when showing the feature version for feature information.</param>
        /// <param name="featureIdExtension">The feature id extension used for features with multiple instances,
        /// such as event schedules.  It is nullable and defaults to null.
        /// </param>
        public CloMultiChannelViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
        }

        /// <summary>
        /// Copies model of the FeatureViewModel
        /// </summary>
        /// <param name="model">The FeatureViewModel of the model to copy</param>
        public override void Copy(FeatureViewModel model)
        {
            // Events are detached during the base copy so the partial changes it makes raise no
            // handlers.
            UnsubscribeEvents();
            base.Copy(model);
            // Handlers are reattached after the copy so later edits are tracked again.
            SubscribeEvents();

            // A single change notification is raised once the whole copy is in place.
            InvokeViewModelChanged(true);
        }
    }
}
