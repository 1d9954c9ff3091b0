/*
 * Adds event subscription to the mode view model: it subscribes once built, and Copy detaches the
 * subscriptions while base.Copy runs, reattaches them, then raises a change notification.
 */
using FeatureGenerics.ViewModel;

namespace FeaturesHandler.ViewModel
{
    public sealed class ActiLumeWirelessModeViewModel : ActiLumeWirelessModeViewModelData
    {
        public ActiLumeWirelessModeViewModel(string featureId, string readableName, int mode, int featureVersion = 1, int? featureIdExtension = null) :
            base(featureId, readableName, mode, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();

            base.Copy(model);

            SubscribeEvents();

            InvokeViewModelChanged(false);
        }
    }
}
