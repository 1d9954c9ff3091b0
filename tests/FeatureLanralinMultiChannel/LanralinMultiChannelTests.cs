using System.Linq;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using FeatureLanralinMultiChannel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureLanralinMultiChannel.FeatureLanralinMultiChannel;

namespace Tests.FeatureLanralinMultiChannel
{
    [Collection("CommunicationManager")]
    public class LanralinMultiChannelTests : FeatureBusTest
    {
        private const ushort Bank = 0xC103;
        private const string ScriptId = FeatureScript.ScriptIDs.LanralinMultiChannelScript;

        private readonly Plugin _plugin = new Plugin();

        public LanralinMultiChannelTests()
        {
            Gear.MemoryBanks[Bank] = new byte[20];
        }

        private static LanralinMultiChannelViewModelData Data(FeatureViewModel model) => (LanralinMultiChannelViewModelData)model;

        private static int[] Channels(LanralinMultiChannelViewModelData model) => model.Currents.Parameters.Select(c => c.Channel.Value).ToArray();

        private FeatureDataHandlerBase SwitchableHandler()
        {
            var handler = Handler(_plugin, ScriptId);
            handler.Model.HasEnabled = true;
            return handler;
        }

        [Fact]
        public void ReadsEnabledFlagActiveChannelsAndTheirCurrents()
        {
            new byte[] { 1, 3, 0x01, 0x2C, 0x01, 0x90, 0x01, 0xF4, 0, 150, 0, 150, 0, 150 }.CopyTo(Gear.MemoryBanks[Bank], 4);

            var read = Data(Read(SwitchableHandler()));

            Assert.True(read.FeatureEnabled);
            Assert.Equal(3, read.NumberOfActiveChannels.Value);
            Assert.Equal(new[] { 300, 400, 500, 150, 150, 150 }, Channels(read));
        }

        [Fact]
        public void WritesTheChannelsAndReadsThemBackEqual()
        {
            var handler = SwitchableHandler();
            var model = Data(handler.Model);
            model.FeatureEnabled = true;
            model.NumberOfActiveChannels.Value = 3;
            model.Currents.Parameters[0].Channel.Value = 300;
            model.Currents.Parameters[2].Channel.Value = 500;

            Write(handler);
            var read = Read(handler);

            Assert.Equal(0xFF, Gear.MemoryBanks[Bank][2]);
            Assert.True(read.EqualsViewModelFromDevice(model, true, true));
        }

        [Fact]
        public void SavesAndLoadsTheChannelsAndRefusesDataWithoutThem()
        {
            var handler = SwitchableHandler();
            var file = (IFileDataHandler)handler;
            var model = Data(handler.Model);
            model.NumberOfActiveChannels.Value = 4;
            model.Currents.Parameters[3].Channel.Value = 700;

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, true, true));
            saved.ItemData.Remove(FeatureSet.LanralinMultiChannel.Channels);

            Assert.Equal(4, loaded.NumberOfActiveChannels.Value);
            Assert.Equal(Channels(model), Channels(loaded));
            Assert.Null(file.SetFeatureData(saved, true, true));
        }

        [Fact]
        public void TakesChannelCountSumsAndTheLimitsOfEachChannelTheDeviceGivesInFull()
        {
            var model = Data(_plugin.GetViewModel(1));

            _plugin.InitializeViewModel(new DeviceProperties
            {
                MultiChannelMaxNumberOfChannels = 4,
                MultiChannelLanralinMinCurrentSum = 200,
                MultiChannelLanralinMaxCurrentSum = 1500,
                MultiChannelLanralinMinCurrentChannel1 = 100,
                MultiChannelLanralinMaxCurrentChannel1 = 800,
                MultiChannelLanralinMinCurrentChannel2 = 120
            }, model);

            var first = model.Currents.Parameters[0].Channel;
            var second = model.Currents.Parameters[1].Channel;
            Assert.Equal((4, 4, 200, 1500), (model.NumberOfActiveChannels.Value, model.MaxNumberOfChannels, model.SumMinValue, model.SumMaxValue));
            Assert.Equal((100, 800, 100), (first.Min, first.Max, first.Value));
            Assert.Equal((150, 2000), (second.Min, second.Max));
        }

        [Fact]
        public void ActiveChannelsAboveTheSumAreInvalidAndAreCorrectedToTheirMinimum()
        {
            var model = Data(_plugin.GetViewModel(1));
            model.UnsubscribeEvents();
            model.Currents.Parameters[0].Channel.Value = 1500;
            model.Currents.Parameters[1].Channel.Value = 1500;

            model.Validate();
            var status = model.Currents.Status;
            model.ValidateAndCorrect();

            Assert.Equal(ParameterStatus.Invalid, status);
            Assert.Equal(new[] { 150, 150, 150, 150, 150, 150 }, Channels(model));
            Assert.True(model.IsValid);
        }
    }
}
