/*
 * Plugin entry point for the CCT feature, acting as a factory for its script, view model and data
 * handler. Property mapping is passed on to CctPropertyMapper. The view model always gets
 * FeatureSet.Cct's id and short name, with the requested version and no id extension.
 */
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using DeviceLayerInterface;
using CommLayer;
using FeatureCct.Properties;
using NetworkLayout;
using Utility;

namespace FeatureCct
{
    public class FeatureCct : IFeaturePlugin
    {
        public string FeatureId => FeatureSet.Cct.FeatureId;

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Any other script id yields null.
            if (scriptId == Resources.Script_AssemblyName)
                return new CctScript(commManager);

            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            return new CctViewModel(FeatureSet.Cct.FeatureId, FeatureSet.Cct.ShortName, featureVersion, null);
        }

        public void InitializeViewModel(
            IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            CctPropertyMapper.ApplyViewModel(properties, viewModel);
        }

        public FeatureDataHandlerBase GetDataHandler(
            FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // A view model of another type reaches the handler as null.
            return new CctDataHandler(viewModel as CctViewModel);
        }
    }
}
