using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;
using Utility.Types;

namespace FeatureLumenSelection
{
    /// <summary>
    /// Lumen Selection view model.
    /// </summary>
    public sealed class LumenSelectionViewModel : LumenSelectionViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LumenSelectionViewModel"/> class.
        /// </summary>
        /// <param name="featureId">Feature Id.</param>
        /// <param name="readableName">Readable name of feature.</param>
        /// <param name="featureVersion">Feature version.</param>
        /// <param name="featureIdExtension">Feature Id extension.</param>
        public LumenSelectionViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        /// <summary>
        /// Copy ViewModel with unsubscribe and subscribe events.
        /// </summary>
        /// <param name="model">ViewModel object.</param>
        public override void Copy(FeatureViewModel model)
        {
            // Events are detached before copying so property changes made during the copy do not
            // fire handlers on a half-updated model.
            UnsubscribeEvents();
            var unwrappedModel = model as LumenSelectionViewModelData;
            if (unwrappedModel == null)
            {
                // A non-matching model type throws with events still unsubscribed; they are only
                // restored on the success path.
                throw new System.ArgumentException(ResourceStrings.GetString(30259));
            }

            base.Copy(unwrappedModel);
            // Resubscribed before the change notification so listeners see the fully copied state.
            SubscribeEvents();
            InvokeViewModelChanged(false);
        }
    }
}
