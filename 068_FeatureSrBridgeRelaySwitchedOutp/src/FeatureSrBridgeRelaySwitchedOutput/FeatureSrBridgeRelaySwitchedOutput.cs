/*
 * Plugs the relay-behavior feature into the host by supplying its feature id, a script when asked
 * for the matching script id, a new view model and a data handler wrapping that view model.
 * GetViewModel always uses the feature set's id and short name rather than its featureId and
 * readableName arguments, and InitializeViewModel does nothing.
 */
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureSrBridgeRelaySwitchedOutput
{
    public class FeatureSrBridgeRelaySwitchedOutput : IFeaturePlugin
    {
        public string FeatureId
        {
            get { return FeatureSet.SrBridgeRelaySwitchedOutput.FeatureId; }
        }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Any other script id yields null, so callers must check the result.
            if (scriptId == FeatureSet.SrBridgeRelaySwitchedOutput.ScriptId)
            {
                return new RelayBehaviorScript(commManager);
            }
            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            return new SrBridgeRelaySwitchedOutputViewModel(FeatureSet.SrBridgeRelaySwitchedOutput.FeatureId, FeatureSet.SrBridgeRelaySwitchedOutput.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkLayout.NetworkNode readNode = null)
        {
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The 'as' cast yields null when the view model is of another type, and that null is
            // what the handler receives.
            return new SrBridgeRelayDataHandler(viewModel as SrBridgeRelaySwitchedOutputViewModel);
        }
    }
}
