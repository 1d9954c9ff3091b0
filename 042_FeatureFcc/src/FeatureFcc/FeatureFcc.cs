/*
 * Plugin entry point that hands out the FCC feature's script, view model and data handler to the
 * generic feature framework.
 */
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureFcc
{
    public class FeatureFcc : IFeaturePlugin
    {
        public string FeatureId => FeatureSet.Fcc.FeatureId;

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Only the id FccSetupScriptId yields a script, a memory-bank protocol bound to the
            // given communication manager; any other id returns null.
            switch (scriptId)
            {
                case "FccSetupScriptId":
                    return new FccMemoryBankProtocol(commManager);
                default:
                    return null;
            }
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored, because the id and short name
            // always come from FeatureSet.Fcc.
            return new FccViewModel(FeatureSet.Fcc.FeatureId, FeatureSet.Fcc.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // featureSet is not passed on; only the view model and the privileges reach the
            // handler.
            return new FccFeatureHandler(viewModel, privilegesData);
        }
    }
}
