using FeatureGenerics;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using DeviceLayerInterface;
using NetworkLayout;
using Utility;
using FeatureGenerics.DataHandler;

namespace FeatureDloDls
{
    /// <summary>
    /// View model specified for the override and switching feature.
    /// </summary>
    public sealed class DloDlsViewModel : DloDlsViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DloDlsViewModel"/> class. The initializer contains
        /// everything that is common for all instances of FeatureVersion 0.0.1.
        /// </summary>
        /// <param name="featureId">The id of the feature.</param>
        /// <param name="readableName">Title of the copy.</param>
        /// <param name="featureVersion">Current feature version number.</param>
        /// <param name="featureIdExtension">Extension to the feature ID, indicating a specific variant of the feature.</param>
        public DloDlsViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) :
            base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Event subscription happens only in this sealed view model, so clones made through
            // DloDlsViewModelData have no subscriptions.
            this.SubscribeEvents();
        }

        /// <summary>
        /// Copies all the properties contained in the model view parameter into the implementing model view.
        /// </summary>
        /// <param name="model">Model containing the data.</param>
        public override void Copy(FeatureViewModel model)
        {
            // Unsubscribing around the base copy stops per-parameter change events during the
            // copy. A single change notification is raised afterwards.
            this.UnsubscribeEvents();
            base.Copy(model);
            this.SubscribeEvents();
            this.InvokeViewModelChanged(false);
        }
    }
}
