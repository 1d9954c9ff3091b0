/*
 * Adds event subscription to the data view model. Subscriptions are made on construction and
 * re-made around each copy.
 */
using FeatureGenerics.ViewModel;

namespace FeatureResetModulesValuesCommand
{
    public sealed class ResetModulesValuesCommandViewModel : ResetModulesValuesCommandViewModelData
    {
        public ResetModulesValuesCommandViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            this.SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            // Events are dropped while the base copy overwrites parameter values, restored
            // afterward, and then a change notification with false is raised.
            this.UnsubscribeEvents();
            base.Copy(model);
            this.SubscribeEvents();
            this.InvokeViewModelChanged(false);
        }
    }
}
