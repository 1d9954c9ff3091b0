using System.Linq;
using CommLayerInterface;
using FeatureGenerics;
using FeatureLanralin;
using FeaturesHandler;
using FeatureGenerics.DataHandler;
using FeaturesHandler.MasterFeatureHandler;
using Utility;
using Lanralin = FeatureLanralin.FeatureLanralin;
using Xunit;

namespace Tests.FeaturesHandler
{
    [Collection("CommunicationManager")]
    public class MasterFeatureHandlerTests : FeaturesHandlerBusTest
    {
        private static LanralinViewModelData Lanralin(IFeatureInfo info) => (LanralinViewModelData)info.ViewModel;

        [Fact]
        public void ReadsTheFeatureOfTheDriverIntoItsViewModel()
        {
            Gear.MemoryBanks[LanralinBank][5] = 0x01;
            Gear.MemoryBanks[LanralinBank][6] = 0x2C;
            Gear.MemoryBanks[LanralinBank][14] = 0x01;
            var info = LanralinFeature();
            var handler = new MasterFeatureHandlerBase();
            handler.AddFeatureInfo(info);

            var results = Handle(handler, ReadWriteStatus.Read);

            Assert.Equal(Success.OK, results.ResultEventArgs.Single().Success);
            Assert.True(Lanralin(info).FeatureEnabled);
            Assert.Equal(300, Lanralin(info).LanralinValue.Value);
        }

        [Fact]
        public void WritesAndVerifiesTheFeature()
        {
            var info = LanralinFeature();
            Lanralin(info).FeatureEnabled = true;
            Lanralin(info).LanralinValue.Value = 500;
            var handler = new MasterFeatureHandlerBase();
            handler.AddFeatureInfo(info);

            var results = Handle(handler, ReadWriteStatus.Write, writeAndVerify: true);

            Assert.Equal(Success.OK, results.ResultEventArgs.Single().Success);
            Assert.Equal(CommunicationAction.VerifyAfterWrite, results.ResultEventArgs.Single().CommunicationAction);
            Assert.Equal(new byte[] { 0x01, 0xF4 }, Gear.MemoryBanks[LanralinBank].Skip(5).Take(2));
        }
    

        [Fact]
        public void ReportsAReadTheLicenceRefuses()
        {
            var plugin = new Lanralin();
            var viewModel = plugin.GetViewModel(1);
            var dataHandler = plugin.GetDataHandler(viewModel, FeatureSet.Lanralin);
            var script = new ScriptDataHandler(dataHandler, new LicenseManager(), ApplicationProfile.Workflow);
            var handler = new MasterFeatureHandlerBase();
            handler.AddFeatureInfo(new FeatureInfo(script, (IFileDataHandler)dataHandler, FeatureSet.Lanralin, viewModel, 1, new LicenseManager()));

            var result = Handle(handler, ReadWriteStatus.Read).ResultEventArgs.Single();

            Assert.Equal(Success.Failed, result.Success);
            Assert.Contains(dataHandler.FeatureLongName, result.Message);
        }
    }
}
