using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Scripts;

using NetworkLayout;
using System.Linq;
using Utility;

namespace FeatureCodedLight
{
    public class FeatureCodedLight : IFeaturePlugin
    {
        /// <summary>
        /// Gets the unique identifier of the feature. It must be guaranteed to remain the same, so that a config XML file that contains it can also be opened in future versions of Fusion Configurator.
        /// </summary>
        /// <value>The feature identifier.</value>
        public string FeatureId
        {
            get
            {
                // This value is written into saved configuration files and matched on load, so
                // changing it makes existing files unreadable for this feature.
                return FeatureSet.CodedLight.FeatureId;
            }
        }

        /// <summary>
        /// Gets the the script of the feature.
        /// </summary>
        /// <param name="scriptId">The script identifier.</param>
        /// <param name="commManager">The app-ICommunicationManager.</param>
        /// <returns>The FeatureScript.</returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Script identifiers are matched exactly, case included. Each known identifier maps to
            // one script version.
            if (scriptId == "8E826309")
            {
                return new CodedLightScript_2_0(commManager);
            }
            if (scriptId == "BB4DA63A")
            {
                return new CodedLightScript_1_0(commManager);
            }
            // An unknown identifier yields null, so callers must check the result.
            return null;
        }

        /// <summary>
        /// Returns a the feature specific viewmodel.
        /// </summary>
        /// <param name="featureVersion">The feature version.</param>
        /// <param name="featureId">The feature identifier.</param>
        /// <param name="readableName">The readable name of the feature to show in the tab header.</param>
        /// <returns>The viewmodel.</returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The returned model always uses this feature's fixed identifier and short name. Only
            // the version comes from the caller.
            return new CodedLightViewModel(FeatureSet.CodedLight.FeatureId, FeatureSet.CodedLight.ShortName, featureVersion);
        }

        /// <summary>
        /// Initializes the viewmodel with device specific parameters such as read node, supported node list, feature version and array elements count etc. This function must be called from outside, just after instantiating the viewmodel via GetViewModel method. This function also serves to update viewmodel in case of changing read node.
        /// </summary>
        /// <param name="properties">The properties of the device.</param>
        /// <param name="viewModel">The viewmodel.</param>
        /// <param name="readNode">The network node number of the device, that should be read.</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {

        }

        /// <summary>
        /// Gets the data handler.
        /// </summary>
        /// <param name="viewModel">The view model-instance.</param>
        /// <param name="featureSet">The feature set.</param>
        /// <param name="privilegesData">The user privileges data.</param>
        /// <returns>The data handler.</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = default(PrivilegesData))
        {
            // The feature set and privileges are not used. The handler depends only on the view
            // model.
            return new CodedLightDataHandler(viewModel);
        }
    }
}
