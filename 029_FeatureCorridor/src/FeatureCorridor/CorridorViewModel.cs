/*
 * A feature view model that attaches its event handlers on construction. When copying another
 * model, it detaches them for the duration of the base copy, reattaches them afterwards, then
 * raises one change notification.
 */
using NetworkLayout;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureCorridor
{
    public sealed class CorridorViewModel : CorridorViewModelData
    {
        public CorridorViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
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
