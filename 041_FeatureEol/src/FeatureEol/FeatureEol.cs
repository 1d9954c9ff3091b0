namespace FeatureEol
{
    using System;
    using CommLayer;
    using DeviceLayerInterface;
    using FeatureGenerics.Interfaces;
    using FeatureGenerics.Scripts;
    using FeatureGenerics.ViewModel;
    using NetworkLayout;

    /// <summary>
    /// Plug-in entry point: it maps script identifiers to device scripts and builds the EOL view
    /// model and data handler.
    /// </summary>
    public class FeatureEol : IFeaturePlugin
    {
        /// <summary>
        /// Gets the Eol feature ID
        /// </summary>
        public string FeatureId
        {
            get
            {
                return Utility.FeatureSet.Eol.FeatureId;
            }
        }

        /// <summary>
        /// Gets script instance based on featureID
        /// </summary>
        /// <param name="scriptId">Script identifier.</param>
        /// <param name="commManager">Communication manager.</param>
        /// <returns>Returns instance of <see cref="FeatureScript"/> type, or null for an unknown identifier.</returns>
        public FeatureGenerics.Scripts.FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Each supported script identifier maps to its own device script class; a new device
            // variant needs its own branch here.
            if (scriptId == EncodedStringTable.GetString(6004))
            {
                return new BankTenDevice(commManager);
            }

            if (scriptId == EncodedStringTable.GetString(6016))
            {
                return new ExtendedBankTenDevice(commManager);
            }

            if (scriptId == EncodedStringTable.GetString(6044))
            {
                return new BankSixSevenDevice(commManager);
            }

            // Callers get null for an unknown identifier and have to handle it.
            return null;
        }

        /// <summary>
        /// Get the implementation of the FeatureViewModel defined for the EOL feature
        /// </summary>
        /// <param name="featureVersion">Version of the feature. This can be used to limit the availability of the feature to a range of device or firmware versions</param>
        /// <param name="featureId">Guid of the feature.</param>
        /// <param name="readableName">Readable name of the feature.</param>
        /// <returns>
        /// Returns an instance of <see cref="EOLViewModel"/>
        /// </returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are not used; the fixed EOL identifiers
            // from the feature set are always passed instead.
            return new EOLViewModel(Utility.FeatureSet.Eol.FeatureId, Utility.FeatureSet.Eol.ShortName, featureVersion);
        }

        /// <summary>
        /// Initializes the provided view model for this feature
        /// </summary>
        /// <param name="properties">Device properties instance containing all original device properties and their values</param>
        /// <param name="viewModel">View model object to be retrieved.</param>
        /// <param name="readNode">Optional NetworkNode parameter used when configuration features have not been read from the device</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }

        /// <summary>
        /// Get features data handler
        /// </summary>
        /// <param name="viewModel">View model used by data handler</param>
        /// <param name="featureSet">Feature set containing feature properties.</param>
        /// <param name="privilegesData">User privileges data.</param>
        /// <returns>Returns instance of <see cref="EolDataHandler"/> type .</returns>
        public FeatureGenerics.DataHandler.FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, Utility.IFeatures featureSet = null, FeatureGenerics.DataHandler.PrivilegesData privilegesData = null)
        {
            // The "as" cast turns any other view model type into null, so the data handler then
            // receives null.
            return new EolDataHandler(viewModel as EOLViewModel);
        }
    }
}
