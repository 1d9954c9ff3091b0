/*
 * Plugs the driver-addressing feature into the feature framework. It maps a script id to a script,
 * and it creates the view model and the data handler for the feature. The view model it returns is
 * the type that the data handler expects.
 */
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using DeviceLayerInterface;
using FeatureGenerics.ViewModel;
using Utility;
using NetworkLayout;
using CommLayer;
using FeatureDriverAddressing;
using FeatureGenerics.DataHandler;


namespace FeatureDriverAddressing
{
    public class FeatureDriverAddressing : IFeaturePlugin
    {
        public string FeatureId => Utility.FeatureSet.DriverAddressing.FeatureId;

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // The version 1 id yields GroupAddressingDriver and the version 2 id yields
            // DmxAddressingDriver; any other id, including null, returns null.
            if (scriptId == FeatureDriverAddressingVersions.FeatureDriverAddressingScriptIdV1)
            {
                return new GroupAddressingDriver(commManager);
            }

            if (scriptId == FeatureDriverAddressingVersions.FeatureDriverAddressingScriptIdV2)
            {
                return new DmxAddressingDriver(commManager);
            }

            return null;
        }


        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The identity and name come from FeatureSet.DriverAddressing; only featureVersion is
            // taken from the caller.
            return new DriverAddressingViewModel
                (
                    FeatureSet.DriverAddressing.FeatureId,
                    FeatureSet.DriverAddressing.ShortName,
                    featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            FeatureValidator.ValidateViewModel(properties, viewModel);
        }

        
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The as cast passes null to the handler when viewModel is not a
            // DriverAddressingViewModel.
            return new DriverAddressingDataHandler(viewModel as DriverAddressingViewModel);
        }

    }
}
