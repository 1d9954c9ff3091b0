using System.Linq;
using CommLayerInterface;
using FeatureGenerics;
using FeaturesHandler;
using FeaturesHandler.DataHandler;
using FeaturesHandler.MasterFeatureHandler;
using FeaturesHandler.ViewModel;
using Utility;
using Xunit;

namespace Tests.FeaturesHandler
{
    /// <summary>
    /// The ActiLume features the features handler implements itself, over the DALI stand-in.
    /// </summary>
    [Collection("CommunicationManager")]
    public class ActiLumeTests : FeaturesHandlerBusTest
    {
        private const ushort CommandEntryBank = 0x643D;
        private const ushort ModeSettingsBank = 0x6440;

        [Fact]
        public void WritesAWiredModeAndReadsItBack()
        {
            foreach (var bank in new ushort[] { CommandEntryBank, ModeSettingsBank, 0x6441, 0x6442, 0x6443 })
                Gear.MemoryBanks[bank] = new byte[32];
            var device = new TestDevice(Node);
            var written = new ActiLumeWiredModeViewModel(FeatureSet.ActiLumeWiredMode.FeatureId, "Mode", 1, 16, true, 1, 1);
            written.HoldTimer.Value = 7;
            written.DwellTime.Value = 3;
            written.CalibratedSetpoint.Value = 90; // within the placeholder maximum (hidden number 95)

            Assert.Equal(Success.OK, Handle(Wired(written, device), ReadWriteStatus.Write).ResultEventArgs.Single().Success);
            var read = new ActiLumeWiredModeViewModel(FeatureSet.ActiLumeWiredMode.FeatureId, "Mode", 1, 16, true, 1, 1);
            Assert.Equal(Success.OK, Handle(Wired(read, device), ReadWriteStatus.Read).ResultEventArgs.Single().Success);

            Assert.Equal(7, Gear.MemoryBanks[ModeSettingsBank][4]);
            Assert.Equal((7, 3, 90), (read.HoldTimer.Value, read.DwellTime.Value, read.CalibratedSetpoint.Value));
            Assert.Equal(0xFF, Gear.MemoryBanks[ModeSettingsBank][2]);
        }

        private MasterFeatureHandlerBase Wired(ActiLumeWiredModeViewModel model, TestDevice device)
        {
            var handler = new ActiLumeWiredModeDataHandler(model, device);
            return Alone(handler, new ActiLumeWiredModeFeature(Manager, true), FeatureSet.ActiLumeWiredMode, handler, 1);
        }

        [Fact]
        public void WritesASceneIntoTheUnlockedBankAndLocksItAgain()
        {
            Gear.MemoryBanks[0x6402] = new byte[32];
            Gear.MemoryBanks[0x6410] = new byte[16];
            var model = new ActiLumeSceneViewModel(FeatureSet.ActiLumeScene.FeatureId, "Scene", 1, true, 1, 1);
            model.GroupData.Parameters[0].DimLevel.Value = 40;
            model.GroupData.Parameters[0].EnableDaylight.Value = true;
            var handler = new ActiLumeSceneDataHandler(model);
            var master = Alone(handler, new ActiLumeSceneFeature(Manager, true), FeatureSet.ActiLumeScene, handler, 1);

            Assert.Equal(Success.OK, Handle(master, ReadWriteStatus.Write).ResultEventArgs.Single().Success);

            Assert.Equal(0xFF, Gear.MemoryBanks[0x6410][2]);
        }

        [Fact]
        public void ReadsTheLevelAndDaylightFlagsOfAScene()
        {
            Gear.MemoryBanks[0x6402] = new byte[32];
            Gear.MemoryBanks[0x6410] = new byte[16];
            Gear.MemoryBanks[0x6410][4] = (40 << 1) | 1; // level 40, daylight enabled
            Gear.MemoryBanks[0x6410][5] = 0; // daylight not overridden
            var model = new ActiLumeSceneViewModel(FeatureSet.ActiLumeScene.FeatureId, "Scene", 1, true, 1, 1);
            var handler = new ActiLumeSceneDataHandler(model);
            var master = Alone(handler, new ActiLumeSceneFeature(Manager, true), FeatureSet.ActiLumeScene, handler, 1);

            Assert.Equal(Success.OK, Handle(master, ReadWriteStatus.Read).ResultEventArgs.Single().Success);

            var group = model.GroupData.Parameters[0];
            Assert.Equal((40, true, false), (group.DimLevel.Value, group.EnableDaylight.Value, group.OverrideDaylight.Value));
        }
    }
}
