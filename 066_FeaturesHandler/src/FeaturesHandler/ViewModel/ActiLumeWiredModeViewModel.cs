/*
 * Keeps event subscriptions active from construction onward, detaching them while Copy takes over
 * another model's values.
 */
using FeatureGenerics.ViewModel;

namespace FeaturesHandler.ViewModel
{
    public sealed class ActiLumeWiredModeViewModel : ActiLumeWiredModeViewModelData
    {
        public ActiLumeWiredModeViewModel(string featureId, string readableName, int mode, int numberOfModes, bool fullFunctionality, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, mode, numberOfModes, fullFunctionality, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            // base.Copy runs with handlers detached, then raises one change notification before
            // they are reattached.
            UnsubscribeEvents();
            base.Copy(model);
            InvokeViewModelChanged(false);
            SubscribeEvents();
        }
    }
}
