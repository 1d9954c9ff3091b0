/*
 * Connects the power supply feature to the generic feature framework. It picks the script object
 * for a script id, builds the view model, fills it from device properties through
 * SrPowerSupplyMapper, and wraps it in a data handler.
 */
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using CommLayer;
using Utility;
using DeviceLayerInterface;
using NetworkLayout;
using static Utility.FeatureSet;


namespace FeatureSrPowerSupply
{
    public class FeatureSrPowerSupply : IFeaturePlugin
    {
        public string FeatureId
        {
            get
            {
                return Utility.FeatureSet.SrPowerSupply.FeatureId;
            }
        }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // There are two known script ids, one to view settings and one to update them. Any
            // other id returns null, so callers must check for null.
            if (scriptId == SrPowerSupply.ScriptViewPowerSupplySettings)
            {
                return new PowerSupplyCommands(commManager);
            }
            if (scriptId == SrPowerSupply.ScriptUpdatePowerSupplySettings)
            {
                return new SrPowerSupplyFeature(commManager);
            }
            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored. The id and short name always
            // come from FeatureSet.SrPowerSupply.
            return new SrPowerSupplyViewModel(Utility.FeatureSet.SrPowerSupply.FeatureId, Utility.FeatureSet.SrPowerSupply.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            SrPowerSupplyMapper.ApplyProperties(properties, viewModel);
        }


        public FeatureDataHandlerBase GetDataHandler(
            FeatureViewModel viewModel,
            IFeatures featureSet = null,
            PrivilegesData privilegesData = null)
        {
            // The `as` cast passes null to the handler when the view model is any other type, so a
            // view model from GetViewModel is expected here.
            return new SrPowerSupplyDataHandler(viewModel as SrPowerSupplyViewModel);
        }
    }
}
