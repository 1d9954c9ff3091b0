using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using CommLayer;
using DeviceLayerInterface;
using NetworkLayout;
using Utility;
using FeatureGenerics;

namespace FeatureLcu2070
{
    /// <summary>
    /// Feature plugin to manage module group settings in LCU
    /// Plugin contains fetures which are used to set the UI control according to the value coming from device.
    /// In user inserts any value and save it , all feature get triggered and device get updated accordingly.
    /// </summary>
    public class FeatureLcu2070 : IFeaturePlugin
    {
        /// <summary>
        /// Get feature Id from FeatureSet class
        /// </summary>
        public string FeatureId
        {
            get { return FeatureSet.Lcu2070.FeatureId; }
        }

        /// <summary>
        /// Get the feature script from ScriptId
        /// </summary>
        /// <param name="scriptId">Name of the script created with Feature</param>
        /// <param name="commManager"> Communication Manager of DAL</param>
        /// <returns>Feature Script object</returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Only the feature's own id gets a script, and that id is the one exposed by
            // FeatureId, so the same key serves as feature id and script id.
            if (scriptId == FeatureSet.Lcu2070.FeatureId)
            {
                // Every call builds a fresh memory-access script around the given communication
                // manager; no script instance is shared between calls.
                return new Lcu2070MemoryAccess(commManager);
            }

            // Any other script id yields null, so callers must check the result before using it.
            return null;
        }

        /// <summary>
        /// Get the ViewModel for the Feature
        /// </summary>
        /// <param name="featureVersion">feature version required for script</param>
        /// <param name="featureId">default null</param>
        /// <param name="readableName">default null</param>
        /// <returns>Return the specified feature view model </returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the view model always takes
            // the fixed Lcu2070 id and short name, and only the version comes from the caller.
            return new Lcu2070ViewModel(FeatureSet.Lcu2070.FeatureId, FeatureSet.Lcu2070.ShortName, featureVersion);
        }

        /// <summary>
        /// Initialize ViewModel functionality not implemented
        /// </summary>
        /// <param name="properties">Properties of device</param>
        /// <param name="viewModel">FeatureViewModel</param>
        /// <param name="readNode">read node</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            /* No code currently required in here */
        }

        /// <summary>
        /// Get the DataHandler for the FeatureViewModel specified privilegesData can be null if it is not required
        /// </summary>
        /// <param name="viewModel">FeatureViewModel</param>
        /// <param name="featureSet">FeatureSet</param>
        /// <param name="privilegesData">PrivilegesData</param>
        /// <returns> return extended sub class of <c>IDataHandler</c> </returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The "as" cast gives null for any view model that is not an Lcu2070ViewModel, and
            // that null is passed into the handler unchanged.
            return new Lcu2070DataHandler(viewModel as Lcu2070ViewModel);
        }
    }
}
