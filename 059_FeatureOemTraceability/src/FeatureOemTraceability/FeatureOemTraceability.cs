using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using System.Linq;
using Utility;



namespace FeatureOemTraceability
{
    // It must be in the namespace that matches the assembly name
    public class FeatureOemTraceability : IFeaturePlugin
    {

        /// <summary>
        /// Get the feature id string of the feature this plugin implements
        /// </summary>
        public string FeatureId => FeatureSet.OemTraceability.FeatureId;

        /// <summary>
        /// Get the script with the given id for this feature
        /// </summary>
        /// <param name="scriptId">The id of the script required</param>
        /// <returns>The script, or null if the id is unknown</returns>
        public FeatureScript GetScript(string scriptId, CommLayer.ICommunicationManager commManager)
        {
            switch (scriptId)
            {
                case OemTraceabilityScriptIds.OemTraceabilityRetrieveLicenseContentScriptId:
                    // Each script id maps to a fixed memory class; the id names do not match the
                    // classes they create, so a lookup must go by this table rather than by the
                    // name.
                    return new OemTraceabilityMemory(commManager);

                case OemTraceabilityScriptIds.OemTraceabilityApplyLicenseContentScriptId:
                    return new ExtendedOemTraceabilityMemory(commManager);

                case OemTraceabilityScriptIds.OpenPortScriptId:
                    return new UseDeviceUidMemory(commManager);

                case OemTraceabilityScriptIds.GetSessionScriptId:
                    return new AlternateOemTraceabilityMemory(commManager);

                // An unknown id yields null rather than throwing, so callers must check the
                // result.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Get the feature view model to use for this feature
        /// </summary>
        /// <param name="featureVersion">The feature version to create a viewmodel for</param>
        /// <param name="featureId">The feature id of the viewmodel to get (default null as only one feature is supported)</param>
        /// <param name="readableName">The readable name of the viewmodel to get (default null as only one feature is supported)</param>
        /// <returns>The viewmodel of this feature</returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the view model is always built
            // from the feature set's own id and short name, and only the version varies.
            return new OemTraceabilityViewModel(FeatureSet.OemTraceability.FeatureId, FeatureSet.OemTraceability.ShortName, featureVersion);
        }

        /// <summary>
        /// Initialize OEM Traceability feature view-model with the current device values
        /// </summary>
        /// <param name="properties">The device properties to get values from</param>
        /// <param name="viewModel">The FeatureViewModel to set data on</param>
        /// <param name="readNode">he readNode version of the node</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            // Passes through to the configurator; readNode is not used.
            OemTraceabilityConfigurator.ConfigureTraceabilityViewModel(properties, viewModel);
        }

        /// <summary>
        /// Gets the handler that handles Get and Set requests for this feature
        /// </summary>
        /// <param name="viewModel">The view model to use with this handler</param>
        /// <param name="featureSet">The IFeatures instance that is used to check for supported features (optional)</param>
        /// <param name="privilegesData">The PrivilegesData Instance thst is used to lookup the role read/write privileges (optional)</param>
        /// <returns>The instance of the FeatureDataHandler</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The "as" cast gives null when the view model is some other type, and the handler is
            // then built with null; featureSet and privilegesData are not used.
            return new OemTraceabilityDataHandler(viewModel as OemTraceabilityViewModel);
        }
    }
}
