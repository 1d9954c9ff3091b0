/*
 * Load specification view model whose Copy pulls in another model's values with its own event
 * subscriptions detached, then reattaches them and raises one change notification.
 */
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureSrBridgeLoadSpecification
{
    public sealed class SrBridgeLoadSpecificationViewModel : SrBridgeLoadSpecificationViewModelData
    {
        #region Initialization

        public SrBridgeLoadSpecificationViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
        : base(featureId, readableName, featureVersion, featureIdExtension)
        {
        }

        #endregion
        public override void Copy(FeatureViewModel model)
        {
            // Detached first so base.Copy runs without these handlers attached.
            this.UnsubscribeEvents();
            base.Copy(model);
            this.SubscribeEvents();
            this.InvokeViewModelChanged(false);
        }

    }
}
