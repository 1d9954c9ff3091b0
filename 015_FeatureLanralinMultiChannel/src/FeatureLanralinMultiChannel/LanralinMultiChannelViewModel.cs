/*
 * Wraps the data view model with event handling: it subscribes to events on construction, and Copy
 * detaches them while the base copy runs. It rejects a model that is not the data type, then
 * reattaches the events and raises a change notification.
 */
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureLanralinMultiChannel
{
    public sealed class LanralinMultiChannelViewModel : LanralinMultiChannelViewModelData
    {
        public LanralinMultiChannelViewModel(string featureId,
            string readableName,
            int featureVersion = 1,
            int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        #region IClient Interface members

        public override void Copy(FeatureViewModel model)
        {
            var castedModel = model as LanralinMultiChannelViewModelData;
            UnsubscribeEvents();
            base.Copy(model);
            // This check runs after base.Copy, so the base copy has already been attempted on the
            // given model.
            if (castedModel == null)
            {
                throw new System.ArgumentException(Localization.ArgumentIsNull);
            }
            SubscribeEvents();
            InvokeViewModelChanged(false);
        }
        #endregion
    }
}
