/*
 * Defines a feature view model that subscribes its events on construction. On Copy it detaches
 * them while the base copy runs, then reattaches them and raises one change notification.
 */
#region Using Directives

using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;

#endregion

// ReSharper disable once CheckNamespace
namespace FeaturesHandler.ViewModel
{
    public sealed class NtcOnLedSetViewModel : NtcOnLedSetViewModelData
    {
        public NtcOnLedSetViewModel(string featureId, string readableName, int featureVersion = 1,
            int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();

            InvokeViewModelChanged(false);
        }
    }
}
