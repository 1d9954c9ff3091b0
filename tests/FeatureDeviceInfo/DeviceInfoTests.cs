using System;
using System.Linq;
using System.Text;
using FeatureDeviceInfo;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureDeviceInfo.FeatureDeviceInfo;

namespace Tests.FeatureDeviceInfo
{
    /// <summary>
    /// The texts lie one after the other in bank 0x6600 from address 3: model and label 64 bytes
    /// each, order code 10, LED reference bin 11, LED colour 10 and LED bin 11, padded with spaces
    /// (the order code with NULs).
    /// </summary>
    [Collection("CommunicationManager")]
    public class DeviceInfoTests : FeatureBusTest
    {
        private const ushort Bank = 0x6600;
        private const string ScriptId = "DeviceInfoScript";

        private readonly Plugin _plugin = new Plugin();

        public DeviceInfoTests()
        {
            Gear.MemoryBanks[Bank] = new byte[180];
        }

        private void Put(int address, string text) => Encoding.ASCII.GetBytes(text).CopyTo(Gear.MemoryBanks[Bank], address);

        private string At(int address, int length) => Encoding.ASCII.GetString(Gear.MemoryBanks[Bank], address, length);

        private static string[] Texts(FeatureViewModel model)
        {
            var m = (DeviceInfoViewModelData)model;
            return new[] { m.DeviceModel, m.DeviceLabel, m.OrderCode, m.LedRefBinCode, m.LedColorCode, m.LedBinCode }.Select(p => p.Value).ToArray();
        }

        private static void SetTexts(FeatureViewModel model, params string[] texts)
        {
            var m = (DeviceInfoViewModelData)model;
            var parameters = new[] { m.DeviceModel, m.DeviceLabel, m.OrderCode, m.LedRefBinCode, m.LedColorCode, m.LedBinCode };
            for (int i = 0; i < texts.Length; i++)
                parameters[i].Value = texts[i];
        }

        [Fact]
        public void ReadsTheSixTexts()
        {
            Put(3, "Driver 40W".PadRight(64));
            Put(67, "Hall".PadRight(64));
            Put(131, "9290012345");
            Put(141, "R1         ");
            Put(152, "Orange    ");
            Put(162, "PCG60/0    ");

            var read = Read(Handler(_plugin, ScriptId));

            Assert.Equal(new[] { "Driver 40W", "Hall", "9290012345", "R1", "Orange", "PCG60/0" }, Texts(read));
        }

        [Fact]
        public void WritesTheSixTextsAndReadsThemBackEqual()
        {
            var handler = Handler(_plugin, ScriptId);
            SetTexts(handler.Model, "Driver 75W", "Corridor 2", "9290054321", "R2", "Grey", "Ratio60/40");

            Write(handler);

            Assert.Equal(Texts(handler.Model), Texts(Read(handler)));
            Assert.Equal("Corridor 2".PadRight(64), At(67, 64));
        }

        [Fact]
        public void ReadsAShortOrderCodeWithoutItsPadding()
        {
            Put(131, "123\0\0\0\0\0\0\0");

            var read = (DeviceInfoViewModelData)Read(Handler(_plugin, ScriptId));

            Assert.Equal("123", read.OrderCode.Value);
        }

        [Fact]
        public void WritesNoOrderCodeWhileNoneIsKnownAndRefusesOneWithLetters()
        {
            var handler = Handler(_plugin, ScriptId);
            SetTexts(handler.Model, "Driver");

            Write(handler);
            SetTexts(handler.Model, "Driver", "Hall", "92900A");

            Assert.Equal(new string('\0', 10), At(131, 10));
            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
            // The texts queued before the order code are still written.
            WaitFor(() => At(67, 4) == "Hall" && Gear.MemoryBanks[Bank][2] == 0xFF);
        }

        [Fact]
        public void SavesAndLoadsTheTextsAndRefusesDataMissingOne()
        {
            var handler = Handler(_plugin, ScriptId);
            var file = (IFileDataHandler)handler;
            SetTexts(handler.Model, "Driver", "Hall", "123", "R1", "Black", "PCG60/0");

            var saved = file.GetFeatureData(true);
            var loaded = file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.DeviceInfo.LedColorCode);

            Assert.Equal(Texts(handler.Model), Texts(loaded));
            Assert.Null(file.SetFeatureData(saved, true, true));
        }
    }
}
