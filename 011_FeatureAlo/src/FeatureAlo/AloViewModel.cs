/*
 * Concrete ALO view model that subscribes to events on construction. It wraps Copy so
 * subscriptions are removed while the base copy and its change notification run, then restored.
 */
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureAlo
{
    /// <summary>
    /// View model for the ALO feature
    /// </summary>
    public sealed class AloViewModel : AloViewModelData
    {
        public AloViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
        }
    }
}
