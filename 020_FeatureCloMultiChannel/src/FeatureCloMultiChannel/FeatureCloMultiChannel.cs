using CommLayer;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;
using static Utility.FeatureSet;

namespace FeatureCloMultiChannel
{
    /// <summary>
    /// Implements the IFeaturePlugin interface and exposes the CLO specific Script and model.
    /// </summary>
    public class FeatureCloMultiChannel : IFeaturePlugin
    {
        #region IFeaturePlugin - Implementation
        /// <summary>
        /// Framework lookup key for this plugin; it must match the feature id used by the view
        /// model and the initializer.
        /// </summary>
        public string FeatureId
        {
            get
            {
                return (FeatureSet.CloMultiChannel.FeatureId);
            }
        }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            switch (scriptId)
            {
                // Only the feature script component is served; any other scriptId returns null.
                case (FeatureComponents.FEATURE_COMPONENT_SCRIPT):
                    {
                        return new CloMultiChannelMemoryScript(commManager);
                    }
            }
            return (null);
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // featureId and readableName are ignored; the id and short name always come from
            // FeatureSet.
            return new CloMultiChannelViewModel(FeatureSet.CloMultiChannel.FeatureId, FeatureSet.CloMultiChannel.ShortName, featureVersion);
        }

        /// <summary>
        /// The present method is used to initialize the clo multichannel view model.
        /// </summary>
        /// <param name="properties">The property meta-data to use to initialize the view model.</param>
        /// <param name="viewModel">The view model to initialize.</param>
        public void InitializeViewModel(DeviceLayerInterface.IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            // InitializeModel throws unless viewModel is a CloMultiChannelViewModelData; readNode
            // is not used.
            CloMultiChannelViewModelInitializer.InitializeModel(properties, viewModel);
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The as cast passes null to the handler when viewModel is not a
            // CloMultiChannelViewModel.
            return new CloMultiChannelDataHandler(viewModel as CloMultiChannelViewModel);
        }
        #endregion
    }
}
