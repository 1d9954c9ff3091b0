/*
 * Sealed MTP lite view model that subscribes to events on construction and keeps them detached
 * while a copy is applied.
 */
namespace FeaturesHandler.ViewModel
{
    /// <summary>
    /// The MTP lite viewmodel.
    /// </summary>
    public sealed class MTPLiteViewModel : MTPLiteViewModelData
    {
        public MTPLiteViewModel(string featureId, 
                                string readableName, 
                                int featureVersion = 1, 
                                int? featureIdExtension = null) 
            : base(featureId, readableName, featureVersion, featureIdExtension)
        { 
            // Runs after the base constructor has built the empty parameter dictionary.
            SubscribeEvents();
        }

        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            // Detached during base.Copy and reattached once copying ends.
            UnsubscribeEvents();
            base.Copy(model);
            InvokeViewModelChanged(false);
            SubscribeEvents();
        }
    }
}
