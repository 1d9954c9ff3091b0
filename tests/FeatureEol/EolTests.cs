using System;
using FeatureEol;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureEol.FeatureEol;

namespace Tests.FeatureEol
{
    /// <summary>
    /// The EOL scripts' banks and places are hidden constants whose placeholders give each its own
    /// index, and the script ids are the hidden strings' placeholders: "GetString6004" keeps the
    /// flag in bank 11 at 12 and the value in bank 10 at 4 and writes command entries into bank 14;
    /// "GetString6044" keeps the flag in bank 6 at 8 and the value in bank 7 at 9.
    /// </summary>
    [Collection("CommunicationManager")]
    public class EolTests : FeatureBusTest
    {
        private const string BankTen = "GetString6004";
        private const string BankSixSeven = "GetString6044";

        private readonly Plugin _plugin = new Plugin();

        public EolTests()
        {
            foreach (ushort bank in new ushort[] { 6, 7, 10, 11, 14 })
                Gear.MemoryBanks[bank] = new byte[16];
        }

        private static EOLViewModelData Data(FeatureViewModel model) => (EOLViewModelData)model;

        private FeatureDataHandlerBase SwitchableHandler(string scriptId)
        {
            var handler = Handler(_plugin, scriptId);
            handler.Model.HasEnabled = true;
            return handler;
        }

        [Fact]
        public void ReadsTheFlagAndTheValueInStepsOf500Hours()
        {
            Gear.MemoryBanks[11][12] = 3;
            Gear.MemoryBanks[10][4] = 100;
            var handler = SwitchableHandler(BankTen);

            var read = Data(Read(handler));

            Assert.Equal((true, 50000), (read.FeatureEnabled, read.EOLValue.Value));
            Assert.Equal(new ushort[] { 10, 11 }, handler.FeatureMemoryBanks);
        }

        [Fact]
        public void WritesFlagAndValueIntoTheirBanksAndReadsThemBackEqual()
        {
            var handler = SwitchableHandler(BankSixSeven);
            handler.Model.FeatureEnabled = true;
            Data(handler.Model).EOLValue.Value = 127500;

            Write(handler);
            var read = Read(handler);

            Assert.Equal(new byte[] { 1, 255 }, new[] { Gear.MemoryBanks[6][8], Gear.MemoryBanks[7][9] });
            Assert.True(read.EqualsViewModelFromDevice(handler.Model, true, true));
        }

        [Fact]
        public void WritesTheValueAsACommandEntry()
        {
            var handler = SwitchableHandler(BankTen);
            Data(handler.Model).EOLValue.Value = 1500;

            Run(handler, handler.WriteConfiguration);

            // Data 3 and 0 end before the command address, then command 15 and the checksum.
            Assert.Equal(new byte[] { 3, 0, 15 }, new ArraySegment<byte>(Gear.MemoryBanks[14], 10, 3));
        }

        [Theory]
        [InlineData(750, 500)]
        [InlineData(200000, 127500)]
        public void TheModelSnapsAValueToTheStepWithinTheRange(int value, int snapped)
        {
            var model = Data(_plugin.GetViewModel(1));

            model.EOLValue.Value = value;

            Assert.Equal(snapped, model.EOLValue.Value);
        }

        [Theory]
        [InlineData(128000)]
        [InlineData(750)]
        public void TheScriptRefusesToWriteAValueOutOfRangeOrOffTheStep(int value)
        {
            var handler = SwitchableHandler(BankTen);
            handler.Model.UnsubscribeEvents();
            Data(handler.Model).EOLValue.Value = value;

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
        }

        [Fact]
        public void SavesAndLoadsFlagAndValueAndMarksAnOffStepValueLoaded()
        {
            var handler = SwitchableHandler(BankTen);
            var file = (IFileDataHandler)handler;
            handler.Model.FeatureEnabled = true;
            Data(handler.Model).EOLValue.Value = 2000;

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, true, true));
            saved.ItemData[FeatureSet.Eol.Value].FeatureData.Rows[0][0] = 2250;
            var offStep = Data(file.SetFeatureData(saved, true, true));
            saved.ItemData.Remove(FeatureSet.Eol.Enabled);

            Assert.Equal((true, 2000, true), (loaded.FeatureEnabled, loaded.EOLValue.Value, loaded.IsValid));
            Assert.False(offStep.EOLValue.IsValid);
            Assert.Null(file.SetFeatureData(saved, true, true));
        }
    }
}
