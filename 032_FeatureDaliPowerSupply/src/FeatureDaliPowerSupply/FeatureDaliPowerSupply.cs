using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureDaliPowerSupply
{
    public class FeatureDaliPowerSupply : FeatureGenerics.Interfaces.IFeaturePlugin
    {
        #region Public Data / Interfaces.IFeaturePlugin Implementation

        public string FeatureId => FeatureSet.DaliPowerSupply.FeatureId;

        /// <summary>
        /// Defines the Scripts for the FeatureDaliPowerSupply
        /// </summary>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            switch (scriptId)
            {
                // The only script id recognised; any other id returns null.
                case "DaliPowerSupplyScript": return new PowerMemoryBankDevice(commManager);
                default: return null;
            }
        }

        /// <summary>
        /// Gets the view model for the FeatureDaliPowerSupply
        /// </summary>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; identity always comes from
            // FeatureSet.DaliPowerSupply.
            return new DaliPowerSupplyViewModel(FeatureSet.DaliPowerSupply.FeatureId, FeatureSet.DaliPowerSupply.ShortName, featureVersion);
        }

        /// <summary>
        /// Initializes the view model for the FeatureDaliPowerSupply
        /// </summary>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }

        /// <summary>
        /// Gets the data handler for the FeatureDaliPowerSupply
        /// </summary>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // If the model is not a DaliPowerSupplyViewModel, the cast yields null and the handler
            // gets a null model.
            return new DaliPowerSupplyDataHandler(viewModel as DaliPowerSupplyViewModel);
        }

        #endregion
    }
}
