namespace FeatureCctMultiChannel
{
    using CommLayer;
    using DeviceLayerInterface;
    using FeatureGenerics;
    using FeatureGenerics.DataHandler;
    using FeatureGenerics.Interfaces;
    using FeatureGenerics.Scripts;
    using FeatureGenerics.ViewModel;
    using NetworkLayout;
    using Utility;

    /// <summary>
    /// CctMultiChannel Feature Top level implementation class.
    /// </summary>
    public class FeatureCctMultiChannel : IFeaturePlugin
    {
        #region Public Properties
        /// <summary>
        /// Gets the feature's identification string.
        /// </summary>
        public string FeatureId
        {
            get { return FeatureSet.CctMultiChannel.FeatureId; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the scripts exposed by this feature.
        /// </summary>
        /// <param name="scriptId">Identification string for the script.</param>
        /// <param name="commManager">Communication manager for the project.</param>
        /// <returns>
        /// Returns a FeatureScript object of the first element matching scriptId, returns null if no
        /// script exists by the input ID.
        /// </returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // The script id must match exactly, including case. Unknown ids return null, so
            // callers must handle a missing script.
            if (scriptId == "CctMultiChannelFeatureScriptV1")
            {
                return new CctMultiChannelScriptV1(commManager);
            }
            else if (scriptId == "CctMultiChannelFeatureScriptV2")
            {
                return new CctMultiChannelScriptV2(commManager);
            }

            return null;
        }

        /// <summary>
        /// Gets the view model exposed by this feature.
        /// </summary>
        /// <param name="featureVersion">The feature version.</param>
        /// <param name="featureId">feature id.</param>
        /// <param name="readableName">The readable name for the view model.</param>
        /// <returns>
        /// Returns a FeatureViewModel object of the first element matching featureId, returns null
        /// if no script exists by the input ID.
        /// </returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the id and short name always
            // come from the feature set.
            return new CctMultiChannelViewModel(FeatureSet.CctMultiChannel.FeatureId, FeatureSet.CctMultiChannel.ShortName, featureVersion, null);
        }

        /// <summary>
        /// Gets the DataHandler exposed by this feature.
        /// </summary>
        /// <param name="viewModel">the view model.</param>
        /// <returns>
        /// Returns a FeatureDataHandler object of the first element matching viewModel, returns
        /// null if no script exists by the input ID.
        /// </returns>
        /// <param name="featureSet">A list of all supported features</param>
        /// <param name="privilegesData">Privileges data</param>
        /// <returns>FeatureDataHandlerBase</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // A view model of another type is turned into null by the as cast before it is passed
            // on.
            return new CctMultiChannelDataHandler(viewModel as CctMultiChannelViewModel);
        }

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <param name="viewModel">The iew model.</param>
        /// <param name="readNode">The read node from the Reports.</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            // Initialization throws ArgumentException for a null view model and
            // InvalidCastException for the wrong view model type.
            CctViewModelInitializer.PrepareViewModel(properties, viewModel);
        }
        #endregion // Public Methods
    }
}
