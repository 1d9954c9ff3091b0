using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using CommLayer;
using DeviceLayerInterface;
using CommLayerInterface;
using Utility;

namespace FeatureDloDls
{
    /// <summary>
    /// The plugin for the override and switching feature.
    /// </summary>
    public class FeatureDloDls : IFeaturePlugin
    {
        /// <summary>
        /// The feature key.
        /// </summary>
        public string FeatureId
        {
            get { return FeatureSet.DloDls.FeatureId; }
        }

        /// <summary>
        /// Gets the script for this feature.
        /// </summary>
        /// <param name="scriptId">Script id identifying the script that should be returned.</param>
        /// <param name="commManager">The communication manager.</param>
        /// <returns>Returns a new instance of the script for this feature if id is correct, otherwise null.</returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Only the standard feature script name is served. Any other id returns null.
            if (scriptId == FeatureConsts.FeatureScriptName)
            {
                return new DloDlsScript(commManager);
            }

            return null;
        }

        /// <summary>
        /// Gets a new instance of the view model for this feature.
        /// </summary>
        /// <param name="featureVersion">The feature version. This allow the ViewModel 
        /// to be different for each feature version.</param>
        /// <param name="featureId">The id of the feature.</param>
        /// <param name="readableName">The readable name of the feature.</param>
        /// <returns>Returns a new instance of the ViewModel for this feature and this version.</returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored. The fixed feature id and short
            // name are always used.
            return new DloDlsViewModel(FeatureSet.DloDls.FeatureId, FeatureSet.DloDls.ShortName, featureVersion);
        }

        /// <summary>
        /// Makes specifics initializations to the view model. Is called after the 
        /// view model has been fully created and set to the active view model.
        /// </summary>
        /// <param name="properties">The device properties. Devices properties of current active device.</param>
        /// <param name="viewModel">The view model. The active view model.</param>
        /// <param name="readNode">Node On Which Device Needs To Be Read</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }

        /// <summary>
        /// Gets the data handler for this feature.
        /// </summary>
        /// <param name="viewModel">The view model to use for the data handler.</param>
        /// <param name="featureSet">Interface holding information on the device the viewModel is connected to
        /// and what features are enabled on that device. If this is a clone of a data handler it should be
        /// the same interface object as the data handler cloned, </param>
        /// <param name="privilegesData">Privileges data for the currently logged in user</param>
        /// <returns>Returns a new instance of the data handler for this feature.</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The `as` cast gives null if the view model is not a DloDlsViewModel, and the data
            // handler's casts then fail later rather than here.
            return new DloDlsDataHandler(viewModel as DloDlsViewModel);
        }
    }
}
