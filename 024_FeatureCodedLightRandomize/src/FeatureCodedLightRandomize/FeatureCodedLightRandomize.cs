using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using System.Diagnostics.CodeAnalysis;
using Utility;

namespace FeatureCodedLightRandomize
{
    public class FeatureCodedLightRandomize : IFeaturePlugin
    {
        /// <summary>
        /// Returns the static feature id
        /// </summary>
        public string FeatureId
        {
            // Always the fixed feature id, whatever view model instance is used.
            get
            {
                return Utility.FeatureSet.CodedLightRandomize.FeatureId;
            }
        }

        /// <summary>
        /// Returns an instance of script 
        /// </summary>
        /// <param name="scriptId"></param>
        /// <param name="commManager"></param>
        /// <returns></returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Only script id "V1" is known; any other id returns null, so callers must handle a
            // missing script.
            switch (scriptId)
            {
                case "V1":
                    return new CodedLightRandomizeDeviceScript(commManager);
                default:
                    return null;
            }


        }

        /// <summary>
        /// Returns an instance of View Model.
        /// </summary>
        /// <param name="featureVersion"></param>
        /// <param name="featureId"></param>
        /// <param name="readableName"></param>
        /// <returns></returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the fixed id and short name
            // are always used, so every view model created here reports the same identity.
            return new CodedLightRandomizeViewModel(Utility.FeatureSet.CodedLightRandomize.FeatureId, 
                Utility.FeatureSet.CodedLightRandomize.ShortName, featureVersion);
        }



        /// <summary>
        /// Inits the default value of the view model for the specified device properties
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="viewModel"></param>
        /// <param name="readNode"></param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }

        /// <summary>
        /// Returns the feature data handler.
        /// </summary>
        /// <param name="viewModel">View model to be used by the handler.</param>
        /// <returns>Instance of data handler.</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The featureSet and privilegesData arguments are not used; the handler depends only
            // on the view model.
            return new CodedLightRandomizeDataHandler(viewModel);
        }
    }
}
