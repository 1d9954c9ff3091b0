/*
 * Adds fixed constants for the disabled value and the starting group size and address on top of
 * the data view model. It also keeps event subscriptions detached while another model is copied
 * in.
 */
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureDriverAddressing;

namespace FeatureDriverAddressing
{
    public sealed class DriverAddressingViewModel : DriverAddressingViewModelData
    {
        private const int DISABLED_VALUE = 0;
        private const int GROUP_SIZE_STARTING_VALUE = 2;
        private const int GROUP_ADDRESS_STARTING_VALUE = 1;
        
        public DriverAddressingViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public int DisabledValue => DISABLED_VALUE;


        public int GroupSizeStartingValue => GROUP_SIZE_STARTING_VALUE;

        public int GroupAddressStartingValue => GROUP_ADDRESS_STARTING_VALUE;

        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            // Events are detached before base.Copy and reattached after it; DisabledValue is 0, so
            // the change notification below receives false.
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            base.InvokeViewModelChanged(DisabledValue != 0);
        }
    }
}
