/*
 * A sealed scene view model that adds event subscription to its data base class. It subscribes
 * after construction and raises one change notification when copied.
 */
using FeatureGenerics.ViewModel;

namespace FeaturesHandler.ViewModel
{
    public sealed class ActiLumeSceneViewModel : ActiLumeSceneViewModelData
    {
        public ActiLumeSceneViewModel(
            string featureId,
            string readableName,
            int scene,
            bool fullFunctionality,
            int featureVersion = 1,
            int? featureIdExtension = null) :
            base(featureId, readableName, scene, fullFunctionality, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        /// <summary>
        /// Unsubscribes, copies, raises ViewModelChanged once, and only then resubscribes.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            InvokeViewModelChanged();
            SubscribeEvents();
        }
    }
}
