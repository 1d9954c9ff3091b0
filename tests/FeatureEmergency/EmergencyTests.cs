using System;
using DeviceLayerInterface;
using FeatureEmergency;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureEmergency.FeatureEmergency;

namespace Tests.FeatureEmergency
{
    /// <summary>
    /// The script ids are hidden strings, given here by their placeholders: the status device reads
    /// the action bank and writes command entries, the simple and extended devices write the action
    /// bank itself.
    /// </summary>
    [Collection("CommunicationManager")]
    public class EmergencyTests : FeatureBusTest
    {
        private const ushort ActionBank = 0xE0;
        private const ushort CommandBank = 0xE1;
        private const string StatusDevice = "cd14007";
        private const string SimpleDevice = "cd13985";
        private const string ExtendedDevice = "cd13971";

        private readonly Plugin _plugin = new Plugin();

        public EmergencyTests()
        {
            Gear.MemoryBanks[ActionBank] = new byte[8];
            Gear.MemoryBanks[CommandBank] = new byte[16];
        }

        private static EmergencyViewModelData Data(FeatureViewModel model) => (EmergencyViewModelData)model;

        private FeatureDataHandlerBase Handler(string scriptId)
        {
            var handler = Handler(_plugin, scriptId);
            _plugin.InitializeViewModel(new DeviceProperties { EmergencyMin = 0, EmergencyMax = 50, EmergencyHasEnabled = true }, handler.Model);
            return handler;
        }

        [Fact]
        public void ReadsLevelAutoTestAndDimmingFromTheActionBank()
        {
            var bank = Gear.MemoryBanks[ActionBank];
            bank[3] = 40;
            bank[5] = 1;

            var read = Data(Read(Handler(StatusDevice)));

            Assert.Equal((40, true, false), (read.EmergencyLevel.Value, read.FeatureEnabled, read.DimmingEnabled.Value));
        }

        [Theory]
        [InlineData(SimpleDevice)]
        [InlineData(ExtendedDevice)]
        public void WritesTheSettingsIntoTheActionBankAndReadsThemBackEqual(string scriptId)
        {
            var handler = Handler(scriptId);
            var model = Data(handler.Model);
            model.EmergencyLevel.Value = 50;
            model.DimmingEnabled.Value = true;
            model.FeatureEnabled = false;

            Write(handler);
            var read = Read(handler);

            Assert.Equal(new byte[] { 50, 1, 0 }, new ArraySegment<byte>(Gear.MemoryBanks[ActionBank], 3, 3));
            Assert.True(read.EqualsViewModelFromDevice(model, true, true));
        }

        [Fact]
        public void TheStatusDeviceSetsTheLevelThroughACommandEntryAndRefusesLevelsAbove50()
        {
            var handler = Handler(StatusDevice);
            handler.Model.UnsubscribeEvents();
            var model = Data(handler.Model);
            model.EmergencyLevel.Value = 50;
            model.HasDimmingOption = false;

            Run(handler, handler.WriteConfiguration);
            model.EmergencyLevel.Value = 51;

            Assert.Equal(new byte[] { 50, 0x01, 1 }, new ArraySegment<byte>(Gear.MemoryBanks[CommandBank], 10, 3));
            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
        }

        [Fact]
        public void SavesTheLevelWithItsUnitAndLoadsItIntoTheOtherUnit()
        {
            var handler = Handler(SimpleDevice);
            var model = Data(handler.Model);
            model.EmergencyLevel.Value = 30;
            var saved = ((IFileDataHandler)handler).GetFeatureData(true);
            var lightLevel = Handler(SimpleDevice);
            Data(lightLevel.Model).LevelInArcPower = false;

            var loaded = Data(((IFileDataHandler)lightLevel).SetFeatureData(saved, true, true));
            saved.ItemData.Remove(FeatureSet.Emergency.EmergencyLevelInArcPower);

            Assert.Equal(Dali.ArcPowerToLightLevel(30), loaded.EmergencyLevel.Value);
            Assert.Null(((IFileDataHandler)handler).SetFeatureData(saved, true, true));
        }

        [Fact]
        public void TakesTheDevicesRangeSwitchAndUnit()
        {
            var model = Data(_plugin.GetViewModel(1));

            _plugin.InitializeViewModel(new DeviceProperties { EmergencyMin = 5, EmergencyMax = 45, EmergencyHasEnabled = false, EmergencyAllowDimmingAvailable = false, EmergencyLevelUnit = (EmergencyLevelUnit)1 }, model);

            Assert.Equal((5, 45), (model.EmergencyLevel.Min, model.EmergencyLevel.Max));
            Assert.False(model.HasEnabled || model.HasDimmingOption || model.LevelInArcPower);
            Assert.Throws<ArgumentException>(() => _plugin.InitializeViewModel(null, null));
        }
    }
}
