using System;
using System.Linq;
using DeviceLayerInterface;
using FeatureCloMultiChannel;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureCloMultiChannel.FeatureCloMultiChannel;

namespace Tests.FeatureCloMultiChannel
{
    /// <summary>
    /// The schedules sit in bank 0xC104 from address 5: the number of active channels, then 16
    /// scenes of (time in steps, dim level) per channel.
    /// </summary>
    [Collection("CommunicationManager")]
    public class CloMultiChannelTests : FeatureBusTest
    {
        private const ushort Bank = 0xC104;
        private const string ScriptId = "FEATURE_COMPONENT_SCRIPT";

        private readonly Plugin _plugin = new Plugin();

        public CloMultiChannelTests()
        {
            Gear.MemoryBanks[Bank] = new byte[256];
        }

        private static CloMultiChannelViewModelData Data(FeatureViewModel model) => (CloMultiChannelViewModelData)model;

        private FeatureDataHandlerBase TwoChannelHandler()
        {
            var handler = Handler(_plugin, ScriptId);
            _plugin.InitializeViewModel(new DeviceProperties { MultiChannelMaxNumberOfChannels = 2 }, handler.Model);
            return handler;
        }

        [Fact]
        public void ReadsTheActiveChannelsAndEachChannelsScenesFromTheDriver()
        {
            var bank = Gear.MemoryBanks[Bank];
            bank[5] = 2;
            new byte[] { 0, 90, 4, 60 }.CopyTo(bank, 6);
            new byte[] { 0, 80 }.CopyTo(bank, 6 + 32);

            var read = Data(Read(TwoChannelHandler()));

            Assert.Equal(2, read.NumberOfActiveChannels.Value);
            Assert.Equal(16, read.ChannelOneSchedule.Parameters.Count);
            Assert.Equal((4, 60), (read.ChannelOneSchedule.Parameters[1].WorkingHours.Value, read.ChannelOneSchedule.Parameters[1].DimLevel.Value));
            Assert.Equal(80, read.ChannelTwoSchedule.Parameters[0].DimLevel.Value);
        }

        [Fact]
        public void WritesTheSchedulesAndReadsThemBackEqual()
        {
            var handler = TwoChannelHandler();
            var model = Data(handler.Model);
            model.NumberOfActiveChannels.Value = 2;
            model.ChannelOneSchedule.Parameters[3].DimLevel.Value = 55;

            Write(handler);
            var read = Read(handler);

            Assert.Equal(new byte[] { 2, 0, 100, 1, 100, 2, 100, 3, 55 }, Gear.MemoryBanks[Bank].Skip(5).Take(9));
            Assert.Equal(0xFF, Gear.MemoryBanks[Bank][2]);
            Assert.True(read.EqualsViewModelFromDevice(model, false, true));
        }

        [Fact]
        public void SavesAndLoadsTheSchedulesAndRefusesDataWithoutAChannel()
        {
            var handler = TwoChannelHandler();
            var file = (IFileDataHandler)handler;
            Data(handler.Model).ChannelTwoSchedule.Parameters[5].DimLevel.Value = 30;
            handler.Model.Validate();

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, true, true));
            saved.ItemData.Remove(FeatureSet.CloMultiChannel.ChannelSixSettings);

            Assert.Equal(30, loaded.ChannelTwoSchedule.Parameters[5].DimLevel.Value);
            Assert.True(loaded.EqualsViewModelFromDevice(handler.Model, false, true));
            Assert.Null(file.SetFeatureData(saved, true, true));
        }

        [Fact]
        public void TakesTheDevicesStepChannelsAndDimLevelAndRefusesAZeroStep()
        {
            var model = Data(_plugin.GetViewModel(1));

            _plugin.InitializeViewModel(new DeviceProperties { BurninHoursClipInterval = 1000, MaxPowerLevel = 80, MultiChannelMaxNumberOfChannels = 3 }, model);

            Assert.Equal((1000, 80, 3), (model.StepValue, model.MaxDimLevel, model.NumberOfChannels));
            Assert.Equal(new[] { 0, 1000, 15000 }, model.ChannelSixSchedule.Parameters.Select(s => s.WorkingHours.Value).Where((h, i) => i < 2 || i == 15));
            Assert.Throws<InvalidOperationException>(() => _plugin.InitializeViewModel(new DeviceProperties { BurninHoursClipInterval = 0 }, _plugin.GetViewModel(1)));
        }

        [Fact]
        public void FlagsAndTrimsAChannelWithMoreScenesThanTheBankHolds()
        {
            var model = Data(_plugin.GetViewModel(1));
            _plugin.InitializeViewModel(null, model);
            model.ChannelOneSchedule.Parameters.Add((global::FeatureClo.CLOScene)model.ChannelOneSchedule.Parameters[0].Clone());

            model.Validate();
            var flagged = model.IsValid;
            model.ValidateAndCorrect();

            Assert.False(flagged);
            Assert.Equal(16, model.ChannelOneSchedule.Parameters.Count);
            Assert.True(model.IsValid);
        }
    }
}
