/*
 * Wraps the data model so that Copy calls UnsubscribeEvents before the base copy and
 * SubscribeEvents after it, then raises one more change notification with false.
 */
using FeatureGenerics.ViewModel;

namespace FeatureCodedLightInjector
{
   public sealed class CodedLightInjectorViewModel : CodedLightInjectorViewModelData
   {
      #region construction

      public CodedLightInjectorViewModel(string featureId, string readableName, int featureVersion = 2, int? featureIdExtension = null) :
         base(featureId, readableName, featureVersion, featureIdExtension)
      {
         // Runs after the base constructor has built the parameters and set the defaults.
         SubscribeEvents();
      }

      public override void Copy(FeatureViewModel model)
      {
         UnsubscribeEvents();

         base.Copy(model);

         SubscribeEvents();

         InvokeViewModelChanged(false);
      }

      #endregion
   }
}
