/*
 * Keeps the view model's event subscriptions active from construction on. During Copy it drops
 * them while base.Copy runs, subscribes again, and then calls InvokeViewModelChanged(false).
 */
namespace FeatureOsGlb
{
    public sealed class OsGlbViewModel : OsGlbViewModelData
    {
        public OsGlbViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            this.SubscribeEvents();
        }


        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            this.UnsubscribeEvents();
            base.Copy(model);
            this.SubscribeEvents();
            base.InvokeViewModelChanged(false);
        }
    }
}
