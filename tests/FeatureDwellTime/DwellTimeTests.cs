using FeatureDwellTime;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureDwellTime.FeatureDwellTime;

namespace Tests.FeatureDwellTime
{
    [Collection("CommunicationManager")]
    public class DwellTimeTests : FeatureBusTest
    {
        private const ushort EnabledBank = 0x9000;
        private const ushort ActiveBank = 0x9100;

        private readonly Plugin _plugin = new Plugin();

        public DwellTimeTests()
        {
            Gear.MemoryBanks[EnabledBank] = new byte[8];
            Gear.MemoryBanks[ActiveBank] = new byte[8];
        }

        private static DwellTimeViewModelData Data(FeatureViewModel model) => (DwellTimeViewModelData)model;

        private FeatureDataHandlerBase Handler() => Handler(_plugin, DwellTimeFeatures.Script.MainScript);

        [Fact]
        public void ReadsBothFlagsFromTheDriver()
        {
            Gear.MemoryBanks[ActiveBank][4] = 1;

            var read = Data(Read(Handler()));

            Assert.Equal((false, true), (read.Enabled.Value, read.Active.Value));
        }

        [Fact]
        public void WritesBothFlagsAndReadsThemBackEqual()
        {
            var handler = Handler();
            Data(handler.Model).Enabled.Value = false;

            Write(handler);
            var read = Read(handler);

            Assert.Equal(new byte[] { 0, 1 }, new[] { Gear.MemoryBanks[EnabledBank][4], Gear.MemoryBanks[ActiveBank][4] });
            Assert.Equal(0xFF, Gear.MemoryBanks[EnabledBank][2]);
            Assert.True(read.EqualsViewModelFromDevice(handler.Model, true, true));
        }

        [Fact]
        public void SavesAndLoadsBothFlagsAndRefusesDataWithoutOne()
        {
            var handler = Handler();
            var file = (IFileDataHandler)handler;
            Data(handler.Model).Active.Value = false;

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, true, true));
            saved.ItemData.Remove(FeatureSet.DwellTime.Enabled);

            Assert.Equal((true, false), (loaded.Enabled.Value, loaded.Active.Value));
            Assert.Null(file.SetFeatureData(saved, true, true));
        }
    }
}
