/*
 * Connects the reset-modules-values feature to the host. It gives the feature id, builds the view
 * model, hands out a script for the Values script id, and builds a data handler bound to the view
 * model. The handler later reads and writes through a script of the type returned here.
 */
namespace FeatureResetModulesValuesCommand
{
    using CommLayer;

    using FeatureGenerics.DataHandler;
    using FeatureGenerics.Interfaces;
    using FeatureGenerics.Scripts;
    using FeatureGenerics.ViewModel;

    using NetworkLayout;

    using Utility;

    public class FeatureResetModulesValuesCommand : IFeaturePlugin
    {
        public string FeatureId => FeatureSet.ResetModulesValuesCommand.FeatureId;

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Only the Values script id is served; every other id yields null.
            if (scriptId == Utility.FeatureSet.ResetModulesValuesCommand.Values)
            {
                return new ResetModulesValuesBank(commManager);
            }

            return null;
        }

        /// <summary>
        /// The featureId and readableName arguments are ignored, and the view model always takes
        /// the feature set's own id and short name.
        /// </summary>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            return new ResetModulesValuesCommandViewModel(FeatureSet.ResetModulesValuesCommand.FeatureId,
                FeatureSet.ResetModulesValuesCommand.ShortName, featureVersion);
        }

        public void InitializeViewModel(DeviceLayerInterface.IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }

        public FeatureDataHandlerBase GetDataHandler(
            FeatureViewModel viewModel,
            IFeatures featureSet = null,
            PrivilegesData privilegesData = null)
        {
            // The view model is cast with as, so a view model of another type reaches the handler
            // as null.
            return new ResetModulesValuesDataHandler(viewModel as ResetModulesValuesCommandViewModel);
        }
    }
}
