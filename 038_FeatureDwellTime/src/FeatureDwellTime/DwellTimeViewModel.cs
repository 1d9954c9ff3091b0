/*
 * Concrete dwell-time view model that subscribes its events on construction. When copying another
 * model it detaches them for the copy, reattaches them, then raises a single change notification.
 */
using FeatureGenerics.ViewModel;

namespace FeatureDwellTime
{
    public sealed class DwellTimeViewModel : DwellTimeViewModelData
    {
        public DwellTimeViewModel
        (
            string featureId,
            string readableName,
            int featureVersion = 1,
            int? featureIdExtension = null
        )
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            base.InvokeViewModelChanged(false);
        }
    }
}
