/*
 * Plugs the full CLO feature into the generic feature framework, handing out its data handler,
 * write scripts and view model. It applies device properties to a view model through
 * DevicePropertiesApplier.
 */
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureClo
{
    public class FeatureClo : IFeaturePlugin
    {
        #region Implementation of IFeaturePlugin

        public string FeatureId => FeatureSet.Clo.FeatureId;

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet, PrivilegesData privilegesData = null)
        {
            // A view model of any other type reaches the handler as null.
            return new CloDataHandler(viewModel as CLOViewModel);
        }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Both the primary and the secondary write scripts are served here; any other ID
            // yields null.
            if (scriptId == CloConstants.CloWriteShadowScript)
            {
                return new CloScriptPrimary(commManager);
            }
            if (scriptId == CloLiteConstants.CloLiteWriteShadowScript)
            {
                return new CloScriptSecondary(commManager);
            }
            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId, string readableName)
        {
            // The featureId and readableName arguments are ignored in favour of the FeatureSet.Clo
            // values.
            return new CLOViewModel(FeatureSet.Clo.FeatureId, FeatureSet.Clo.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            DevicePropertiesApplier.ApplyDeviceProperties(properties, viewModel);
        }
 
        #endregion
    }
}
