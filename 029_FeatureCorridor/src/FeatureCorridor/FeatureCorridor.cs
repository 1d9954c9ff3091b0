/*
 * Plugs the corridor feature into the host. It reports the feature id and builds the corridor view
 * model, its data handler and its scripts on request. Initializing a view model is handed to
 * FadeDelayHelper.ValidateCorridorModel together with the device properties.
 */
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureCorridor
{
    public class FeatureCorridor : IFeaturePlugin
    {
        public string FeatureId
        {
            get { return FeatureSet.CorridorMode.FeatureId; }
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null,
            PrivilegesData privilegesData = null)
        {
            // The as cast passes null to CorridorDataHandler if viewModel is not a
            // CorridorViewModel.
            return new CorridorDataHandler(viewModel as CorridorViewModel);
        }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Script ids are matched exactly and case-sensitively; any other id falls through to
            // null.
            if (scriptId == "ReadCorridorEnable")
                return new CorridorLightingFeature(commManager);
            if (scriptId == "GetCorridorLevelsTimesInfo")
                return new CorridorFadeDelayFeature(commManager);
            if (scriptId == "SetCorridorLevelsTimesInfo")
                return new CorridorEnabledFeature(commManager);

            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the id and short name always
            // come from FeatureSet.CorridorMode.
            return new CorridorViewModel(FeatureSet.CorridorMode.FeatureId, FeatureSet.CorridorMode.ShortName,
                featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel,
            NetworkNode readNode = null)
        {
            FadeDelayHelper.ValidateCorridorModel(properties, viewModel);
        }
    }
}
