using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureOccupancyDaylight
{
    /// <summary>
    /// Plug-in entry point for the occupancy daylight feature: it hands out the script, view model
    /// and data handler that the features handler wires together.
    /// </summary>
    public class FeatureOccupancyDaylight : IFeaturePlugin
    {
        /// <summary>
        /// Script ids the device's feature description names: the settings of both configuration
        /// banks, and those together with the occupancy mode and eco level.
        /// </summary>
        public const string SettingsScriptId = nameof(OccupancyDaylightBase);
        public const string ModeAndEcoLevelScriptId = nameof(OccupancyDaylightFeature);

        public string FeatureId => FeatureSet.OccupancyDaylight.FeatureId;

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            switch (scriptId)
            {
                case SettingsScriptId:
                    return new OccupancyDaylightBase(commManager);
                case ModeAndEcoLevelScriptId:
                    return new OccupancyDaylightFeature(commManager);
                default:
                    return null;
            }
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            return new OccupancyDaylightViewModel(FeatureSet.OccupancyDaylight.FeatureId, FeatureSet.OccupancyDaylight.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            OccupancyDaylightUpdater.PostValidate(properties, viewModel);
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // A view model of any other type becomes null here through the "as" cast.
            return new OccupancyDaylightDataHandler(viewModel as OccupancyDaylightViewModel);
        }
    }
}
