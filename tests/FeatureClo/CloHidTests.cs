using System.Linq;
using FeatureClo;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using Tests.Features;
using Utility;
using Xunit;

namespace Tests.FeatureClo
{
    /// <summary>
    /// CLO-HID reads its enable state from bit 1 of a status byte and writes enable and reset as
    /// command entries. Bank numbers, the address and the commands are hidden; their stand-in gives
    /// back the number asked for: the status byte at 5 of bank 4, entries in bank 6 with the
    /// commands 0 (enable) and 7 (reset).
    /// </summary>
    [Collection("CommunicationManager")]
    public class CloHidTests : FeatureBusTest
    {
        private readonly IFeaturePlugin _plugin = new FeatureCloHid();

        [Fact]
        public void ReadsTheEnableStateFromItsStatusBit()
        {
            Gear.MemoryBanks[4] = new byte[] { 0, 0, 0, 0, 0, 0x03 };
            var handler = Handler(_plugin, "CloHid");
            handler.Model.HasEnabled = true;

            Assert.True(Read(handler).FeatureEnabled);
        }

        [Fact]
        public void WritesEnableAndAResetAsCommandEntries()
        {
            Gear.MemoryBanks[6] = new byte[14];
            var handler = Handler(_plugin, "CloHid");
            var model = (CloHidViewModelData)handler.Model;
            model.HasEnabled = true;
            model.FeatureEnabled = true;
            model.Reset.Value = true;

            Run(handler, handler.WriteEnabled);
            Assert.Equal(new byte[] { 1, 1, 0, Calculation.CalculateCheckSum(new byte[] { 1, 1 }, new byte[] { 0 }) },
                Gear.MemoryBanks[6].Skip(10).Take(4));
            Run(handler, handler.WriteConfiguration);
            Assert.Equal(new byte[] { 1, 7, Calculation.CalculateCheckSum(new byte[] { 1 }, new byte[] { 7 }) },
                Gear.MemoryBanks[6].Skip(11).Take(3));
        }

        [Fact]
        public void SavesAndLoadsTheEnableState()
        {
            var model = _plugin.GetViewModel(1);
            model.HasEnabled = true;
            model.FeatureEnabled = true;
            var file = (IFileDataHandler)_plugin.GetDataHandler(model);

            Assert.True(file.SetFeatureData(file.GetFeatureData(true), true, true).FeatureEnabled);
        }
    }
}
