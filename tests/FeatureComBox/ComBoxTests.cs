using System.Collections.Generic;
using System.Text;
using FeatureComBox;
using FeatureGenerics.DataHandler;
using Tests.Features;
using Utility;
using Xunit;

namespace Tests.FeatureComBox
{
    [Collection("CommunicationManager")]
    public class ComBoxTests : FeatureBusTest
    {
        private const ushort SettingsBank = 11;
        private const ushort InfoBank = 21504;

        private readonly global::FeatureComBox.FeatureComBox _plugin = new global::FeatureComBox.FeatureComBox();
        private readonly FeatureDataHandlerBase _handler;

        public ComBoxTests()
        {
            Gear.MemoryBanks[SettingsBank] = new byte[0x20];
            _handler = Handler(_plugin, "ScriptComBox");
        }

        private ComBoxViewModelData Model => (ComBoxViewModelData)_handler.Model;

        /// <summary>
        /// Settings within their limits; the lamp life time equals the number of lamps with dimming
        /// interface 0, because its four-byte word spans the three registers after it.
        /// </summary>
        private void SetSettings()
        {
            Model.IntelligentLuminaire.Value = 1;
            Model.Switching.Value = 2;
            Model.PhotocellOnLevel.Value = 20;
            Model.PhotocellOffLevel.Value = 10;
            Model.LampLifeTime.Value = 5;
            Model.DimmingInterface.Value = 0;
            Model.NumberOfDrivers.Value = 3;
            Model.NumberOfLamps.Value = 5;
            Model.LampTechnology.Value = 7;
            Model.LuxLumGain.Value = 30;
            Model.Validate();
        }

        [Fact]
        public void ReadsEachSettingFromItsRegister()
        {
            var registers = new byte[] { 1, 2, 20, 10, 0, 3, 4, 6, 7, 0, 30 };
            registers.CopyTo(Gear.MemoryBanks[SettingsBank], 0x13);

            var read = (ComBoxViewModelData)Read(_handler);

            Assert.Equal(new[] { 1, 2, 20, 10, 3, 4, 7, 30 }, new[]
            {
                read.IntelligentLuminaire.Value, read.Switching.Value, read.PhotocellOnLevel.Value, read.PhotocellOffLevel.Value,
                read.DimmingInterface.Value, read.NumberOfDrivers.Value, read.LampTechnology.Value, read.LuxLumGain.Value
            });
        }

        [Fact]
        public void WritesTheSettingsIntoTheUnlockedBankAndReadsThemBackEqual()
        {
            SetSettings();

            Write(_handler);
            var read = Read(_handler);

            Assert.Equal(0xFF, Gear.MemoryBanks[SettingsBank][2]);
            Assert.True(read.EqualsViewModelFromDevice(Model, true, true));
        }

        [Fact]
        public void SavesAndLoadsTheSettingsAndRefusesDataMissingOne()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            SetSettings();

            var saved = file.GetFeatureData(true);
            var loaded = file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.ComBox.Switching);

            Assert.True(loaded.EqualsViewModelFromDevice(Model, true, true));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }

        [Fact]
        public void ReadsTheIdentificationPage()
        {
            var bank = Gear.MemoryBanks[InfoBank] = new byte[66];
            Encoding.ASCII.GetBytes("CTC-00000042").CopyTo(bank, 4);
            Encoding.ASCII.GetBytes("9290012345678").CopyTo(bank, 16);
            Encoding.ASCII.GetBytes("LLC1234567890").CopyTo(bank, 32);
            Encoding.ASCII.GetBytes("HW02-SW01.05").CopyTo(bank, 45);
            Encoding.ASCII.GetBytes("V01.02.03").CopyTo(bank, 57);
            var plugin = new FeatureComBoxReadOnly();
            var handler = Handler(plugin, "ScriptComBoxReadOnly");

            var read = (ComBoxReadOnlyViewModelData)Read(handler);

            Assert.Equal(new[] { "CTC-00000042", "9290012345678", "LLC1234567890", "HW02-SW01.05", "V01.02.03" }, new[]
            {
                read.CtcId.Value, read.CommercialDesignation10Nc.Value, read.CommercialDesignationLlc.Value,
                read.ModemHwSwVersion.Value, read.SwVersion.Value
            });
        }
    }
}
