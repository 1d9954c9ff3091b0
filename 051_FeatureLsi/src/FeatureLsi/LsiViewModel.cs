/*
 * Wraps the LSI parameter model with event hooks: SubscribeEvents runs at construction, and Copy
 * unsubscribes while the base copy runs, resubscribes, then calls InvokeViewModelChanged(false).
 */
using FeatureGenerics.ViewModel;

namespace FeatureLsi
{
    public sealed class LsiViewModel : LsiViewModelData
    {
        public LsiViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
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
