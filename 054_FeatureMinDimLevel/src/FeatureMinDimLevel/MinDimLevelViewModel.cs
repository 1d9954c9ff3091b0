/*
 * Adds event subscription to the min dim level view model data, attaching handlers once
 * construction is done and detaching them while the model is copied.
 */
using FeatureGenerics.ViewModel;

namespace FeatureMinDimLevel
{
    public sealed class MinDimLevelViewModel : MinDimLevelViewModelData
    {
        #region Constructors

        public MinDimLevelViewModel( string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null )
            : base( featureId, readableName, featureVersion, featureIdExtension )
        {
            SubscribeEvents();
        }

        #endregion

        #region Methods

        public override void Copy( FeatureViewModel model )
        {
            // Handlers stay detached during base.Copy, which itself raises ViewModelChanged; the
            // call below raises it again after the handlers are reattached.
            UnsubscribeEvents();

            base.Copy( model );

            SubscribeEvents();

            InvokeViewModelChanged( true );
        }

        #endregion
    }
}
