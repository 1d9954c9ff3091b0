using System.Collections.Generic;
using FeatureGenerics.DataHandler;
using FeatureLcu2070;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureLcu2070.FeatureLcu2070;

namespace Tests.FeatureLcu2070
{
    /// <summary>
    /// The four group settings sit at address 4 of bank 0x6445; a write is stored by command 0x75
    /// entered in bank 0x643D.
    /// </summary>
    [Collection("CommunicationManager")]
    public class Lcu2070Tests : FeatureBusTest
    {
        private const ushort Bank = 0x6445;
        private const ushort CommandBank = 0x643D;

        private readonly Plugin _plugin = new Plugin();
        private readonly FeatureDataHandlerBase _handler;

        public Lcu2070Tests()
        {
            Gear.MemoryBanks[Bank] = new byte[8];
            Gear.MemoryBanks[CommandBank] = new byte[16];
            _handler = Handler(_plugin, FeatureSet.Lcu2070.FeatureId);
        }

        private Lcu2070ViewModelData Model => (Lcu2070ViewModelData)_handler.Model;

        private static byte[] Values(Lcu2070ViewModelData m) =>
            new[] { m.RedGroupSettings.Value, m.PurpleGroupSettings.Value, m.GreenGroupSettings.Value, m.YellowGroupSettings.Value };

        [Fact]
        public void ReadsTheFourGroupSettings()
        {
            new byte[] { 1, 2, 3, 8 }.CopyTo(Gear.MemoryBanks[Bank], 4);

            var read = (Lcu2070ViewModelData)Read(_handler);

            Assert.Equal(new byte[] { 1, 2, 3, 8 }, Values(read));
        }

        [Fact]
        public void WritesTheGroupsStoresThemAndReadsThemBackEqual()
        {
            Model.RedGroupSettings.Value = 4;
            Model.PurpleGroupSettings.Value = 3;
            Model.GreenGroupSettings.Value = 8;
            Model.YellowGroupSettings.Value = 1;

            Write(_handler);
            var read = (Lcu2070ViewModelData)Read(_handler);

            Assert.Equal(new byte[] { 4, 3, 8, 1 }, Values(read));
            Assert.Equal(0xFF, Gear.MemoryBanks[Bank][2]);
            Assert.Equal(new byte[] { 1, 0x75 }, new[] { Gear.MemoryBanks[CommandBank][11], Gear.MemoryBanks[CommandBank][12] });
        }

        [Fact]
        public void SavesAndLoadsTheGroupsWithAnUnknownValueForAllGroupsAndRefusesDataWithoutAGroup()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            Model.RedGroupSettings.Value = 2;
            Model.YellowGroupSettings.Value = 8;

            var saved = file.GetFeatureData(true);
            saved.ItemData[FeatureSet.Lcu2070.GreenGroupSettings].FeatureData.Rows[0][0] = (byte)5;
            var loaded = (Lcu2070ViewModelData)file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.Lcu2070.PurpleGroupSettings);

            Assert.Equal(new byte[] { 2, 0, 0, 8 }, Values(loaded));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }
    }
}
