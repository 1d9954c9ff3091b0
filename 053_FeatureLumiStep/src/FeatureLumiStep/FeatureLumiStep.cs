using System;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.Scripts.ScriptsV1;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;
using FeatureLumiStep.LumiStepDefaults;


namespace FeatureLumiStep
{
    /// <summary>
    /// Plug-in entry point for the dim feature; it hands out the script, view model, property
    /// mapping and data handler, each bound to the LumiStep feature id.
    /// </summary>
    public class FeatureLumiStep : IFeaturePlugin
    {
        #region Methods And Properties
        /// <summary>
        /// Retrieves the unique identification of the feature
        /// </summary>
        public string FeatureId
        {
            get
            {
                // The id always comes from the shared feature set, so it matches the id the data
                // handler passes to its base class.
                return Utility.FeatureSet.LumiStep.FeatureId;
            }
        }
        /// <summary>
        /// Retrieves the run time script object based on the script id
        /// </summary>
        /// <param name="scriptId">Unique identifier of the script</param>
        /// <param name="commManager">Communication manager that the script will use to communicate</param>
        /// <returns>Returns the appropriate script</returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            //Set in descending order of the frequency of use as we need it
            //This shall ensure minimum comparisons for the most frequently used cses
            if (scriptId == ScriptManager.OperationsV1)
            {
                // The data handler casts its script to DynadimScheduler, so the operations script
                // id has to keep returning this type or every device read and write will throw.
                return new DynadimScheduler(commManager);
            }
            else if (scriptId == ScriptManager.CommissioningV1)
            {
                // A new script object is created on each call and none is cached, so each caller
                // gets its own instance tied to the communication manager it passed in.
                return new DynadimScriptUploader(commManager);
            }
            else if (scriptId == ScriptManager.DebugV1)
            {
                return new SceneMemorySync(commManager);
            }

            // An unknown script id gives null rather than an exception, so callers have to check
            // the result.
            return null;
        }
        /// <summary>
        /// Retrieves the view model or the model of the feature
        /// </summary>
        /// <param name="featureVersion">Version number of the feature</param>
        /// <param name="featureId">Unique identification of the feature</param>
        /// <param name="readableName">Readable name of the feature</param>
        /// <returns>Returns the feature configuration model</returns>
        public FeatureViewModel GetViewModel(
            int featureVersion,
            string featureId = null,
            string readableName = null
            )
        {
            // The featureId and readableName arguments are ignored; the id and short name always
            // come from the feature set, and only the version is passed through.
            return new LumiStepViewModel(Utility.FeatureSet.LumiStep.FeatureId, Utility.FeatureSet.LumiStep.ShortName,
                                            featureVersion);
        }
        /// <summary>
        /// Initializes the view model contents (basically the widgets list)
        /// </summary>
        /// <param name="properties">Properties from the device layer</param>
        /// <param name="viewModel">View model to initialize with the required contents</param>
        /// <param name="readNode">Read node on which the feature is placed</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode)
        {
            LumiStepPropertyMapper.ApplyFeatureProperties(properties, viewModel, readNode);
        }
        /// <summary>
        /// Retrieves the instance of the data handler used to interact with the model
        /// </summary>
        /// <param name="viewModel">Model to interact with</param>
        /// <param name="featureSet">Feature set if we require the data handler to interact with the events or subscription</param>
        /// <param name="privilegesData">Privileges data that will be used to regulate how the data handler</param>
        /// <returns>Data handler instance</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The feature set and privileges arguments are not used, so this handler has no
            // subscriptions and no privilege limits.
            return new LumiStepDataHandler(viewModel);
        }
        #endregion Methods And Properties
    }
}
