/*
 * A sealed view model that subscribes to events when it is built. Copy unsubscribes, copies from
 * the other model, subscribes again, and then raises one change notification with true.
 */
using FeatureGenerics.ViewModel;

namespace FeatureDali102 {
    public sealed class Dali102ViewModel : Dali102ViewModelData {
        public Dali102ViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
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
