/*
 * Sealed view model that subscribes to events when built; Copy drops those subscriptions while the
 * base copy runs, subscribes again, then raises a change notification.
 */
using FeatureGenerics.ViewModel;

namespace FeatureLcu2071
{
    public sealed class Lcu2071ViewModel : Lcu2071ViewModelData
    {
        public Lcu2071ViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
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
