/*
 * A sealed Dali202 view model that subscribes to its events on construction. Copy unsubscribes,
 * copies from the given model, raises a change notification, then resubscribes.
 */
using FeatureGenerics.ViewModel;
using FeatureGenerics;

namespace FeatureDali202
{
    public sealed class Dali202ViewModel : Dali202ViewModelData
    {
        public Dali202ViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) :
            base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }
        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            InvokeViewModelChanged(true);
            SubscribeEvents();
        }
    }
}
