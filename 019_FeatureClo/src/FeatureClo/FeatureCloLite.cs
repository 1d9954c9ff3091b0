/*
 * Plugs the CLO Lite feature into the generic feature framework with its data handler, write
 * script and view model. Unlike the full CLO plugin, it leaves device properties unapplied.
 */
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureClo
{
    public class FeatureCloLite : IFeaturePlugin
    {
        #region Implementation of IFeaturePlugin

        public string FeatureId => FeatureSet.CloLite.FeatureId;

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet, PrivilegesData privilegesData = null)
        {
            // Any view model other than a CloLiteViewModel arrives at the handler as null.
            return new CloLiteDataHandler(viewModel as CloLiteViewModel);
        }

        /// <summary>
        /// Gets the script by ID.
        /// </summary>
        /// <param name="scriptId">The script ID.</param>
        /// <param name="commManager">The comm manager.</param>
        /// <returns>The script, or null when the ID is unknown.</returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            if (scriptId == CloLiteConstants.CloLiteWriteShadowScript)
            {
                // This is the same secondary script the full CLO plugin returns for this ID.
                return new CloScriptSecondary(commManager);
            }
            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId, string readableName)
        {
            // Ignores featureId and readableName and uses the FeatureSet.CloLite values instead.
            return new CloLiteViewModel(FeatureSet.CloLite.FeatureId, FeatureSet.CloLite.ShortName, featureVersion);
        }

        /// <summary>
        /// Empty, so device properties leave the view model unchanged.
        /// </summary>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {

        }
        #endregion
    }
}
