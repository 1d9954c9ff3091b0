using System.Collections.Generic;
using FeatureGenerics.DataHandler;
using FeatureLcu2071;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureLcu2071.FeatureLcu2071;

namespace Tests.FeatureLcu2071
{
    /// <summary>
    /// The four scene settings sit as nibbles in two bytes at address 4 of bank 0x6446 (red and
    /// purple, then green and yellow, the first in the low nibble); a write is stored by command
    /// 0x76 entered in bank 0x643D. The script id is hidden: its placeholder is "bd16105".
    /// </summary>
    [Collection("CommunicationManager")]
    public class Lcu2071Tests : FeatureBusTest
    {
        private const ushort Bank = 0x6446;
        private const ushort CommandBank = 0x643D;

        private readonly Plugin _plugin = new Plugin();
        private readonly FeatureDataHandlerBase _handler;

        public Lcu2071Tests()
        {
            Gear.MemoryBanks[Bank] = new byte[8];
            Gear.MemoryBanks[CommandBank] = new byte[16];
            _handler = Handler(_plugin, "bd16105");
        }

        private Lcu2071ViewModelData Model => (Lcu2071ViewModelData)_handler.Model;

        private static byte[] Values(Lcu2071ViewModelData m) =>
            new[] { m.RedSceneSettings.Value, m.PurpleSceneSettings.Value, m.GreenSceneSettings.Value, m.YellowSceneSettings.Value };

        [Fact]
        public void ReadsTheFourScenesFromTheNibbles()
        {
            new byte[] { 0x3A, 0xF2 }.CopyTo(Gear.MemoryBanks[Bank], 4);

            var read = (Lcu2071ViewModelData)Read(_handler);

            Assert.Equal(new byte[] { 0x0A, 0x03, 0x02, 0x0F }, Values(read));
        }

        [Fact]
        public void WritesTheScenesPackedStoresThemAndReadsThemBackEqual()
        {
            Model.RedSceneSettings.Value = 9;
            Model.PurpleSceneSettings.Value = 1;
            Model.GreenSceneSettings.Value = 0x0C;
            Model.YellowSceneSettings.Value = 7;

            Write(_handler);
            var read = Read(_handler);

            Assert.Equal(new byte[] { 0x19, 0x7C }, new[] { Gear.MemoryBanks[Bank][4], Gear.MemoryBanks[Bank][5] });
            Assert.True(read.EqualsViewModelFromDevice(Model, true, true));
            Assert.Equal(new byte[] { 1, 0x76 }, new[] { Gear.MemoryBanks[CommandBank][11], Gear.MemoryBanks[CommandBank][12] });
        }

        [Fact]
        public void SavesAndLoadsTheScenesAndRefusesDataWithoutAScene()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            Model.PurpleSceneSettings.Value = 0x11;
            Model.YellowSceneSettings.Value = 0x0B;

            var saved = file.GetFeatureData(true);
            var loaded = (Lcu2071ViewModelData)file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.Lcu2071.GreenSceneSettings);

            Assert.Equal(new byte[] { 0, 0x11, 0, 0x0B }, Values(loaded));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }
    }
}
