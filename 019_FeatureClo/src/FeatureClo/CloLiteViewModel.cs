using FeatureGenerics.ViewModel;

namespace FeatureClo
{
    public sealed class CloLiteViewModel : CloLiteViewModelData
    {
        public CloLiteViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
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
