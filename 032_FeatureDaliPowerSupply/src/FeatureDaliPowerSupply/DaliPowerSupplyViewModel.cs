/*
 * Adds event subscription to the view model data: events are subscribed at construction. During
 * Copy they are unsubscribed around the base copy and then subscribed again.
 */
using FeatureGenerics.ViewModel;

namespace FeatureDaliPowerSupply
{
    public sealed class DaliPowerSupplyViewModel : DaliPowerSupplyViewModelData
    {
        #region Constructor

        public DaliPowerSupplyViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) :
                                               base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }
        #endregion

        #region Copy

        /// <summary>
        /// For Copy, invoke the view model change event
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();

            base.Copy(model);
            // The base Copy already raises this event, so one Copy call raises it twice.
            InvokeViewModelChanged();

            SubscribeEvents();
        }
        #endregion
    }
}
