/*
 * A sealed view model that listens to events from the moment it is built. It detaches those
 * listeners while the inherited copy runs, then reattaches them and raises a change notification.
 */
using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureTouchAndDim
{
    public sealed class TouchAndDimViewModel : TouchAndDimViewModelData
    {
        public TouchAndDimViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            // Detaching first means the handlers do not react to the values that base.Copy
            // changes.
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            InvokeViewModelChanged(false);
        }
    }
}
