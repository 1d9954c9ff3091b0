/*
 * Connects the Dali102 feature to the host through IFeaturePlugin, acting as a factory for its
 * script, view model and data handler. InitializeViewModel passes the model to DaliPropertyBinder.
 * The binder throws for a null model or one that is not Dali102ViewModelData, and it does nothing
 * when the properties are not IPropertiesDali102.
 */
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureDali102
{
    public class FeatureDali102 : IFeaturePlugin
    {
        public string FeatureId => FeatureSet.Dali102.FeatureId;

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Only the script id read from the string table gets a Dali102MemoryFeature built on
            // the given manager. Every other id, null included, yields null.
            if (scriptId == StringTable.GetString(12887))
            {
                return new Dali102MemoryFeature(commManager);
            }

            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            return new Dali102ViewModel(FeatureSet.Dali102.FeatureId, FeatureSet.Dali102.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            DaliPropertyBinder.ApplyToViewModel(properties, viewModel);
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null,
            PrivilegesData privilegesData = null)
        {
            return new Dali102DataHandler(viewModel);
        }

        /// <summary>
        /// Maps eight fixed inputs to paired codes through a switch. Any other input, such as 0 or
        /// 47, returns -1.
        /// </summary>
        internal static int ComputeCode(int value)
        {
            switch (value)
            {
                case 46:
                    return -25;
                case 49:
                    return 13;
                case 50:
                    return -30;
                case 52:
                    return 3;
                case 53:
                    return 27;
                case 55:
                    return 118;
                case 61:
                    return 6;
                case 64:
                    return -122;
                default:
                    return -1;
            }
        }
    }
}
