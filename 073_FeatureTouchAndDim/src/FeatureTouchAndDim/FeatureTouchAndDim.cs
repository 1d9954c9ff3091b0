using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using FeatureTouchAndDim.Scripts;
using NetworkLayout;
using Utility;

namespace FeatureTouchAndDim
{
    /// <summary>
    /// Defines a plugin allowing the touch and dim feature to be used in combination with the common DOL UI.
    /// </summary>
    public class FeatureTouchAndDim : IFeaturePlugin
    {
        /// <summary>
        /// Id of the feature this plugin is for.
        /// </summary>
        public string FeatureId
        {
            get
            {
                return FeatureSet.TouchAndDim.FeatureId;
            }
        }

        /// <summary>
        /// Returns script object, which is able to perform script with requested ID
        /// </summary>
        /// <param name="scriptId">ID of script</param>
        /// <param name="commManager">communication manager</param>
        /// <returns>script object</returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Stays null for any script id not matched below, so callers get null for ids this
            // feature does not handle.
            FeatureScript script = null;

            // The case constants and the script classes they create have different names; the
            // pairing below is what decides which device script runs for each id.
            switch (scriptId)
            {
                case FeatureTouchAndDimScriptConstants.GetTouchStates:
                    script = new BrownOutLevelFeature(commManager);
                    break;
                case FeatureTouchAndDimScriptConstants.ClearTouchStates:
                    script = new IgnoreToggleLimitsFeature(commManager);
                    break;
                case FeatureTouchAndDimScriptConstants.StoreTouchStates:
                    script = new EnabledFeature(commManager);
                    break;
                default:
                    break;
            }

            return script;
        }

        /// <summary>
        /// Returns new view model of required feature version.
        /// </summary>
        /// <param name="featureVersion">required version of feature</param>
        /// <param name="featureId">Id of the feature instance, if it is a shared feature and the version depends on the instance, we need to add support for multipe versions of the feature.</param>
        /// <param name="readableName"></param>
        /// <returns>view model instance</returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; every view model gets this
            // feature's own id and short name, and only the version varies.
            return new TouchAndDimViewModel(FeatureSet.TouchAndDim.FeatureId, FeatureSet.TouchAndDim.ShortName, featureVersion);
        }

        /// <summary>
        /// Initializes the view model after all required devices has been retrieved.
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="viewModel">View model to be initialized.</param>
        /// <param name="readNode">network node if needed</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            // The read node is not passed on; initialization uses only the device properties.
            ViewModelInitializer.Initialize(properties, viewModel);
        }

        /// <summary>
        /// Returns new data handler of required feature version.
        /// </summary>
        /// <param name="featureVersion">required version of feature</param>
        /// <returns>data handler instance</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The "as" cast yields null when the view model is not a TouchAndDimViewModel, so the
            // handler would then be built with null rather than failing here.
            return new TouchAndDimDataHandler(viewModel as TouchAndDimViewModel);
        }
    }
}
