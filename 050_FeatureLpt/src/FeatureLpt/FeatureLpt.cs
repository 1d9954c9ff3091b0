/*
 * Plugin entry point for the Lpt feature: it creates the view model, its data handler and the
 * device script, and applies device properties to a view model. GetScript returns a script only
 * for the LptV1 id. InitializeViewModel hands off to LptViewModelInitializer, which checks the
 * model type and fills the selectable test ids.
 */
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureLpt
{
    public class FeatureLpt : IFeaturePlugin
    {
        public string FeatureId { get { return FeatureSet.Lpt.FeatureId; } }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel,
            IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The as-cast passes null to the handler when the view model is not an LptViewModel;
            // featureSet and privilegesData are not used.
            return new LptDataHandler(viewModel as LptViewModel);
        }

        public FeatureScript GetScript(string scriptId, CommLayer.ICommunicationManager commManager)
        {
            switch (scriptId)
            {
                case FeatureScriptID.LptV1:
                    return new LptScript(commManager);
            }

            // Any script id other than LptV1 yields null.
            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The id and name always come from FeatureSet.Lpt; the featureId and readableName
            // arguments are not used.
            return new LptViewModel(FeatureSet.Lpt.FeatureId, FeatureSet.Lpt.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            // readNode is not used here.
            LptViewModelInitializer.Validate(properties, viewModel);
        }
    }
}
