using CommLayer;
using DeviceLayerInterface;
using FeatureActiveCooling.Properties;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureActiveCooling
{
    /// <summary>
    /// Plugin class for Active Cooling.
    /// </summary>
    /// <seealso cref="FeatureGenerics.Interfaces.IFeaturePlugin" />
    public class FeatureActiveCooling : IFeaturePlugin
    {
        /// <summary>
        /// Gets the feature identifier. For example the unique id for USB activation.
        /// </summary>
        /// <value>
        /// The feature identifier.
        /// </value>
        public string FeatureId => FeatureSet.ActiveCooling.FeatureId;

        /// <summary>
        /// Gets the script.
        /// </summary>
        /// <param name="scriptId">The script identifier to get.</param>
        /// <param name="commManager">The communication manager.</param>
        /// <returns>
        /// Returns Feature Script.
        /// </returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // A FanController is returned only for the ScriptId_CapacityEstimation id; every other
            // id, including null, yields null, so callers must handle a null script.
            return scriptId == Strings.ScriptId_CapacityEstimation ? new FanController(commManager) : null;
        }

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <param name="featureVersion">The feature version.</param>
        /// <param name="featureId">The feature identifier (optional). If null assume Active Cooling.</param>
        /// <param name="readableName">Display name of the feature (optional). If null assume Active Cooling.</param>
        /// <returns>
        /// Return Feature View Model.
        /// </returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the view model always uses the
            // Active Cooling id and short name, and only featureVersion passes through.
            return new ActiveCoolingViewModel(FeatureSet.ActiveCooling.FeatureId, FeatureSet.ActiveCooling.ShortName, featureVersion);
        }

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <param name="viewModel">The view model.</param>
        /// <param name="readNode">The network node.</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }

        /// <summary>
        /// Gets the data handler.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="featureSet">Device Feature Sets.</param>
        /// <param name="privilegesData"> The Privileges Data. This parameter is not dependent in current plug-in implementations. May be required to filter features by  privileges in future.</param>
        /// <returns>
        /// Return Data Handler for ActiveCooling.
        /// </returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The 'as' cast gives null for a view model of any other type, and the handler then
            // receives null without an exception here.
            return new ActiveCoolingDataHandler(viewModel as ActiveCoolingViewModel);
        }
    }
}
