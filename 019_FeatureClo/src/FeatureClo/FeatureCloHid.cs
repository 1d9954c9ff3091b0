/*
 * Plugs the CLO HID feature into the generic feature framework, giving out its data handler, its
 * single write script and its view model. Device properties are not applied to the view model.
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
    /// <summary>
    /// Class for the CLO Hid feature.
    /// </summary>
    public class FeatureCloHid : IFeaturePlugin
    {
        #region Implementation of IFeaturePlugin

        public string FeatureId => FeatureSet.CloHid.FeatureId;

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet, PrivilegesData privilegesData = null)
        {
            // A view model that is not a CloHidViewModel is passed on as null.
            return new CloHidDataHandler(viewModel as CloHidViewModel);
        }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            if (scriptId == CloHidConstants.CLOhidWriteSHadowScript)
            {
                // The write-shadow ID is served by a BankCommandHandler; other IDs return null.
                return new BankCommandHandler(commManager);
            }
            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId, string readableName)
        {
            // Ignores featureId and readableName and uses the FeatureSet.CloHid values instead.
            return new CloHidViewModel(FeatureSet.CloHid.FeatureId, FeatureSet.CloHid.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {

        }
        #endregion
    }
}
