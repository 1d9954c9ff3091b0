using FeatureGenerics.DataHandler;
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
    }
}
