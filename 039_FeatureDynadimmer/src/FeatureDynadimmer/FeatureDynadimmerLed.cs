/*
 * Connects the LED variant of Dynadim to the feature framework under the DynadimLed id. It builds
 * the same DynadimmerViewModel type as FeatureDynadimmer but pairs it with
 * DynadimmerFileDataHandler. It offers a single script, and
 * DynadimPropertiesMapper.ApplyDeviceProperties fills in the initial values.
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


namespace FeatureDynadimmer 
{
    public class FeatureDynadimmerLed : IFeaturePlugin
    {
        public string FeatureId
        {
            get
            {
                return global::Utility.FeatureSet.DynadimLed.FeatureId;
            }
        }

        /// <summary>
        /// A view model that is not a DynadimmerViewModel reaches the handler as null because of
        /// the as cast.
        /// </summary>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet, PrivilegesData privilegesData = null)
        {
            return new  DynadimmerFileDataHandler(viewModel as DynadimmerViewModel);
        }

        /// <summary>
        /// Only the dim-level script id is served here, and it gives a DynadimSceneFeature. The
        /// config id, the scenes id and any other id return null.
        /// </summary>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            if (scriptId == Globals.ScriptDimLevel)
            {
                return new DynadimSceneFeature(commManager);
            }
            return null;
        }

        /// <summary>
        /// The id and short name come from FeatureSet.DynadimLed. Only featureVersion is passed
        /// through.
        /// </summary>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId, string readableName)
        {
            return new DynadimmerViewModel(global::Utility.FeatureSet.DynadimLed.FeatureId, 
                Utility.FeatureSet.DynadimLed.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            DynadimPropertiesMapper.ApplyDeviceProperties(properties, viewModel);
        }
    }
}
