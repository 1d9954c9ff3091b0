/*
 * View model for the CLO feature. It wires its events when it is constructed, detaches them while
 * base.Copy takes over another model's data, then reattaches them and raises a single change
 * notification.
 */
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureClo
{
    public sealed class CLOViewModel : CLOViewModelData
    {
        public CLOViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();

            InvokeViewModelChanged(true);
        }
    }
}
