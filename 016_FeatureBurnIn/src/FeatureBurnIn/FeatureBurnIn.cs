using System;
using Utility;
using CommLayer;
using FeatureGenerics.Scripts;
using NetworkLayout;
using FeatureGenerics.Interfaces;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;

namespace FeatureBurnIn
{
    /// <summary>
    /// This plugin is used to start burn in of any or all luminaires in the network.
    /// </summary>
    public class FeatureBurnIn : IFeaturePlugin
    {
        /// <summary>
        /// Gets the feature ID this plugin represents.
        /// </summary>
        public string FeatureId
        {
            get
            {
                // This is the ID the plugin answers to, and it is the same ID GetViewModel gives
                // every view model it creates.
                return Utility.FeatureSet.BurnIn.FeatureId;
            }
        }

        /// <summary>
        /// Returns the <see cref="FeatureGenerics.Scripts.FeatureScript"/> from the FeatureBurnIn.
        /// </summary>
        /// <param name="scriptId">The ID of the script.</param>
        /// <param name="commManager">An instance of <see cref="CommLayer.ICommunicationManager"/> so the script can communicate.</param>
        /// <returns>A script as a <see cref="FeatureScript"/> if the scriptId matches, otherwise null.</returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Only this one script ID is served. Any other ID, including null, gives null, so
            // callers must handle a missing script.
            if (scriptId == StringTable.GetString(28013))
            {
                return new BurnInSettingsCommand(commManager);
            }

            return null;
        }

        /// <summary>
        /// Get the View model for this FeatureID as a BurnInViewModel.
        /// </summary>
        /// <param name="featureVersion">The version of the feature.</param>
        /// <param name="featureId">The feature ID this instance will represent.</param>
        /// <param name="readableName">The readable name in the specified localization.</param>
        /// <returns>The <see cref="FeatureViewModel"/> instance.</returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are not used. Only featureVersion comes
            // from the caller, while the ID and short name always come from FeatureSet.BurnIn.
            return new BurnInViewModel(Utility.FeatureSet.BurnIn.FeatureId, Utility.FeatureSet.BurnIn.ShortName, featureVersion);
        }

        /// <summary>
        /// Initializes the Viewmodel for Burn-In feature.
        /// </summary>
        /// <param name="properties">The properties of the device (not used for this feature).</param>
        /// <param name="viewModel">The <see cref="FeatureViewModel"/> to be initialized.</param>
        /// <param name="readNode">The network running the code (Device or CCMS), it is null when running in a Device.</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkLayout.NetworkNode readNode = null)
        {
        }

        /// <summary>
        /// Gets the <see cref="BurnInDataHandler"/> specific to this feature.
        /// </summary>
        /// <param name="viewModel">The <see cref="FeatureViewModel"/> instance that is currently active.</param>
        /// <param name="featureSet">The supported features reported from the device, mainly used to determine a feature's index. This is ignored for Constant Current Drain (CCD) devices.</param>
        /// <param name="privilegesData">Data containing user's privillege information.</param>
        /// <returns>The handler used to either read data from or write data to a device, converting between it as a <see cref="BurnInViewModel"/> and <see cref="IDataModel"/> used for communication.</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The cast gives null when the view model is not a BurnInViewModel, and the handler is
            // then built with null. The featureSet and privilegesData arguments are not used.
            return new BurnInDataHandler(viewModel as BurnInViewModel);
        }
    }
}
