using System.Collections.Generic;
using FeatureGenerics.DataHandler;
using FeatureOsGlb;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureOsGlb.FeatureOsGlb;

namespace Tests.FeatureOsGlb
{
    [Collection("CommunicationManager")]
    public class OsGlbTests : FeatureBusTest
    {
        private const ushort Bank = 24832;

        private readonly FeatureDataHandlerBase _handler;

        public OsGlbTests()
        {
            Gear.MemoryBanks[Bank] = new byte[8];
            _handler = Handler(new Plugin(), "FeatureOsGlb.OsGlb");
        }

        private OsGlbViewModelData Model => (OsGlbViewModelData)_handler.Model;

        [Theory]
        [InlineData(1, true)]
        [InlineData(2, false)]
        public void ReadsSharingAndGroupBehaviourFromTheBank(byte sharing, bool enabled)
        {
            Gear.MemoryBanks[Bank][4] = sharing;
            Gear.MemoryBanks[Bank][5] = 1;

            var read = (OsGlbViewModelData)Read(_handler);

            Assert.Equal((enabled, (byte)1), (read.OccupancySharingEnabled.Value, read.GroupLightBehavior.Value));
        }

        [Fact]
        public void WritesBothSettingsIntoTheUnlockedBankAndReadsThemBackEqual()
        {
            Model.OccupancySharingEnabled.Value = false;
            Model.GroupLightBehavior.Value = 1;

            Write(_handler);
            var read = Read(_handler);

            Assert.Equal(new byte[] { 0xFF, 0, 0, 1 }, new[] { Gear.MemoryBanks[Bank][2], Gear.MemoryBanks[Bank][3], Gear.MemoryBanks[Bank][4], Gear.MemoryBanks[Bank][5] });
            Assert.True(read.EqualsViewModelFromDevice(Model, false, true));
        }

        [Fact]
        public void SavesAndLoadsBothSettingsAndRefusesDataWithOnlyOne()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            Model.OccupancySharingEnabled.Value = false;
            Model.GroupLightBehavior.Value = 1;

            var saved = file.GetFeatureData(true);
            var loaded = (OsGlbViewModelData)file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.OsGlb.GroupLightBehavior);

            Assert.Equal((false, (byte)1), (loaded.OccupancySharingEnabled.Value, loaded.GroupLightBehavior.Value));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }
    }
}
