/*
 * Plugs the SR bridge load specification feature into the host by handing out three pieces: the
 * script that talks to the device, the view model holding the values, and the data handler that
 * moves values between the two. The host picks the script by id, builds the view model, fills it
 * from device properties, and then gets a handler bound to that same view model.
 */
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using DeviceLayerInterface;
using Utility;
using CommLayer;
using NetworkLayout;

namespace FeatureSrBridgeLoadSpecification
{
    public class FeatureSrBridgeLoadSpecification : IFeaturePlugin
    {
        #region IFeaturePlugin Members

        public string FeatureId { get { return FeatureSet.SrBridgeLoadSpecification.FeatureId; } }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            switch (scriptId)
            {
                case SrBridgeLoadSpecificationFeatures.ScriptId: return new LoadSpecificationScript(commManager);
            }

            // Any script id other than the load specification one yields null.
            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            return new SrBridgeLoadSpecificationViewModel(FeatureSet.SrBridgeLoadSpecification.FeatureId, FeatureSet.SrBridgeLoadSpecification.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            ViewModelPropertyMapper.ApplyProperties(properties, viewModel);
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            return new SrBridgeLoadSpecificationDataHandler(viewModel as SrBridgeLoadSpecificationViewModel);
        }

        #endregion
    }
}
