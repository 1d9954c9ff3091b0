/*
 * Connects the Dynadim feature to the generic feature framework. It reports the Dynadim feature id
 * and builds a DynadimmerViewModel. DynadimPropertyMapper fills that view model from device
 * properties. The plugin also supplies a DynadimmerDataHandler and the script objects, which work
 * through the given communication manager.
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
    public class FeatureDynadimmer : IFeaturePlugin
    {
        public string FeatureId
        {
            get
            {
                return global::Utility.FeatureSet.Dynadim.FeatureId;
            }
        }

        /// <summary>
        /// The view model is cast with as, so one that is not a DynadimmerViewModel reaches the
        /// handler as null.
        /// </summary>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet, PrivilegesData privilegesData = null)
        {
            return new  DynadimmerDataHandler(viewModel as DynadimmerViewModel);
        }

        /// <summary>
        /// Recognises three script ids, and each one gives a new script bound to commManager. Any
        /// other id returns null, so callers must check the result.
        /// </summary>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            if (scriptId == Globals.ScriptDimLevel)
            {
                return new DynadimmerScheduleFeature(commManager);
            }
            else if (scriptId == Globals.ScriptConfig)
            {
                return new OverrideFeature(commManager);
            }
            else if (scriptId == Globals.ScriptScenes)
            {
                return new DynadimmerFeature(commManager);
            }

            return null;
        }

        /// <summary>
        /// The id and short name come from FeatureSet.Dynadim. Only featureVersion is passed
        /// through.
        /// </summary>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId, string readableName)
        {
            return new DynadimmerViewModel(global::Utility.FeatureSet.Dynadim.FeatureId, Utility.FeatureSet.Dynadim.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            DynadimPropertyMapper.ApplyFeatureProperties(properties, viewModel);
        }
    }
}
