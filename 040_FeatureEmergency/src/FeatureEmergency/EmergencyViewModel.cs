/*
 * View model for the emergency feature. Copy detaches event handlers while the base values are
 * copied, then reattaches them and raises one change notification.
 */
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;

namespace FeatureEmergency
{
    public sealed class EmergencyViewModel : EmergencyViewModelData
    {
        public EmergencyViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) :
            base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            this.UnsubscribeEvents();
            base.Copy(model);
            this.SubscribeEvents();

            this.InvokeViewModelChanged(false);
        }
    }
}
