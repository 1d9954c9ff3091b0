/*
 * Adds a sealed burn-in view model that listens to its own events, except while it copies another
 * model.
 */
using static Utility.FeatureSet;

using FeatureGenerics.ViewModel;

namespace FeatureBurnIn
{
    public sealed class BurnInViewModel : BurnInViewModelData
    {
        public BurnInViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            this.SubscribeEvents();
        }

        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            // Events are detached during the copy and raised once afterwards, so the base copy
            // does not trigger per-field change handling.
            this.UnsubscribeEvents();

            base.Copy(model);

            this.InvokeViewModelChanged(false);

            this.SubscribeEvents();
        }
    }
}
