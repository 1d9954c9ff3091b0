/*
 * Connects the line-switch feature to the host's plugin framework. The host gets a view model
 * here, fills it from device properties, and wraps it in a data handler. It also requests scripts
 * by id, and each script is built around the given communication manager.
 */
using System.Data;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureLineSwitch
{
    public class FeatureLineSwitch : IFeaturePlugin
    {
        public string FeatureId =>  FeatureSet.LineSwitch.FeatureId;

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet, PrivilegesData privilegesData = null)
        {
            // The as cast hands the data handler null when the view model is not a
            // LineSwitchViewModel.
            return new LineSwitchDataHandler(viewModel as LineSwitchViewModel);
        }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Ids are matched in order against string-table entries, and an id that matches none
            // of the five gives null.
            if (scriptId == StringTable.GetString(12778)) return new LineSwitchState(commManager);
            if (scriptId == StringTable.GetString(12789)) return new FadeStateHandler(commManager);
            if (scriptId == StringTable.GetString(12672)) return new LineSwitchLevelHandler(commManager);
            if (scriptId == StringTable.GetString(12691)) return new LineSwitchFeature(commManager);
            if (scriptId == StringTable.GetString(12734)) return new LevelWriter(commManager);
            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId, string readableName)
        {
            // The featureId and readableName arguments are not used. The model always takes the
            // line-switch feature id and short name.
            return new LineSwitchViewModel(FeatureSet.LineSwitch.FeatureId, FeatureSet.LineSwitch.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            LineSwitchPropertyMapper.ApplyDeviceProperties(properties, viewModel);
        }
    }
}
