/*
 * Passes every constructor argument unchanged to the scene data base class and attaches event
 * handlers once the base is built. Copy detaches those handlers while the base copies the other
 * model, then reattaches them and raises one view-model change.
 */
namespace FeaturesHandler.ViewModel
{
    public sealed class ActiLumeWiredSceneViewModel : ActiLumeWiredSceneViewModelData
    {
        #region Constructor
        public ActiLumeWiredSceneViewModel(
            string featureId,
            string readableName,
            int scene,
            bool fullFunctionality,
            int featureVersion = 1,
            int? featureIdExtension = null) :
            base(
                featureId,
                readableName,
                scene,
                fullFunctionality,
                featureVersion,
                featureIdExtension)
        {
            SubscribeEvents();
        }    
        #endregion

        #region Public Methods

        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            InvokeViewModelChanged(false);
        }
        #endregion
    }
}
