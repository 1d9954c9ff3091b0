/*
 * Defines what a feature plugin supplies for the feature named by FeatureId: a script bound to a
 * communication manager, a view model for a given version, that view model's setup from device
 * properties, and a data handler built on it.
 */
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;
namespace FeatureGenerics.Interfaces
{
    public interface IFeaturePlugin
    {
        string FeatureId { get; }
        FeatureScript GetScript(string scriptId, CommLayer.ICommunicationManager commManager);
        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null);
        /// <summary>
        /// readNode defaults to null, so implementations receive null whenever a caller omits it.
        /// </summary>
        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);
        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null);
   }
}
