/*
 * Exposes the Lsi feature to the plugin host by handing out its pieces on request. GetScript maps
 * a script id to a LightingControlFeature bound to the given communication manager, GetViewModel
 * builds an LsiViewModel, and GetDataHandler wraps that view model in a CodeTable.
 */
using CommLayer;
using DeviceLayerInterface;
using NetworkLayout;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using Utility;
using FeatureGenerics.Interfaces;

namespace FeatureLsi
{
    public class FeatureLsi : IFeaturePlugin
    {
        #region Public Methods
        public string FeatureId
        {
            get { return Utility.FeatureSet.Lsi.FeatureId; }
        }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            switch (scriptId)
            {
                case LsiFeatures.GetLightSensorInfo:
                    return new LightingControlFeature(commManager);

                default:
                    // Unknown script ids return null rather than throwing.
                    return null;
            }
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // featureId and readableName are ignored; the view model always takes the Lsi feature
            // id and short name.
            return new LsiViewModel(Utility.FeatureSet.Lsi.FeatureId, Utility.FeatureSet.Lsi.ShortName, featureVersion);
        }

        /// <summary>
        /// Does nothing; neither properties nor readNode is read.
        /// </summary>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {

        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // Only the view model reaches CodeTable; featureSet and privilegesData are dropped.
            return new CodeTable(viewModel);
        }
        #endregion Public Methods
    }
}
