using System.Collections.Generic;
using DeviceLayerInterface;
using FeatureControlsInterfaceSelection;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeaturesHandler;
using NetworkLayout;
using Utility;
using Xunit;
using Lanralin = FeatureLanralin.FeatureLanralin;

namespace Tests.FeaturesHandler
{
    public class FeatureListTests
    {
        [Fact]
        public void FindsThePlugInOfAFeatureById()
        {
            Assert.IsType<Lanralin>(PluginLoader.FindPlugin(FeatureSet.Lanralin.FeatureId));
            Assert.Null(PluginLoader.FindPlugin("NOFEATURE"));
        }

        [Fact]
        public void SetsUpAFeatureWithTheScriptAndNodeOfTheDevice()
        {
            var plugin = new Lanralin();
            var viewModel = plugin.GetViewModel(1);
            var handler = plugin.GetDataHandler(viewModel, FeatureSet.Lanralin);
            var info = new FeatureInfo(new PastLicenceCheck(handler), (IFileDataHandler)handler, FeatureSet.Lanralin, viewModel, 1, new LicenseManager());
            var device = new TestDevice(new DeviceNode(ProtocolType.Dali), new FeatureSettings(FeatureSet.Lanralin.FeatureId, 1, null));
            device.ScriptIds[FeatureSet.Lanralin.FeatureId] = Lanralin.ScriptIdGetLanralin;

            new FeaturesHandlerInitializers().InitViewModelsAndDataHandlers(device, new System.Collections.Generic.List<IFeatureInfo> { info });

            Assert.IsType(plugin.GetScript(Lanralin.ScriptIdGetLanralin, null).GetType(), info.ScriptHandler.Script);
            Assert.Same(device.Node, info.ScriptHandler.ReadNode);
        }
    
        private static IFeatureInfo Feature(IFeaturePlugin plugin, IFeatures feature, int version)
        {
            var viewModel = plugin.GetViewModel(version);
            var handler = plugin.GetDataHandler(viewModel, feature);
            return new FeatureInfo(new PastLicenceCheck(handler), (IFileDataHandler)handler, feature, viewModel, version, new LicenseManager());
        }

        [Fact]
        public void TakesTheLineSwitchOutOfUseWhereTheDriverSelectsItsControlsInterfaceAndSelectsIt()
        {
            var selection = Feature(new global::FeatureControlsInterfaceSelection.FeatureControlsInterfaceSelection(), FeatureSet.ControlsInterfaceSelection, 3);
            var lineSwitch = Feature(new global::FeatureLineSwitch.FeatureLineSwitch(), FeatureSet.LineSwitch, 1);
            var device = new TestDevice(new DeviceNode(ProtocolType.Dali),
                new FeatureSettings(FeatureSet.ControlsInterfaceSelection.FeatureId, 3, null), new FeatureSettings(FeatureSet.LineSwitch.FeatureId, 1, null))
            {
                DeviceProperties = new DeviceProperties { AvailableInterfaces = new List<string> { "DALI", FeatureSet.LineSwitch.FeatureId } }
            };

            new FeaturesHandlerInitializers().InitViewModelsAndDataHandlers(device, new List<IFeatureInfo> { selection, lineSwitch });

            Assert.False(lineSwitch.ViewModel.HasEnabled);
            Assert.Equal(1, ((ControlsInterfaceSelectionViewModelData)selection.ViewModel).SelectedInterface.Value);
        }
    }
}
