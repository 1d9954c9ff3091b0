using System;
using System.Linq;
using DeviceLayerInterface;
using FeatureDali102;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureDali102.FeatureDali102;

namespace Tests.FeatureDali102
{
    /// <summary>
    /// The gear settings block is 28 bytes from address 4 of bank 0x5F00. The script id and the
    /// validator's limits are hidden; their placeholders are "GetString12887" and the limits' own
    /// indices (highest short address 29, unassigned 30, lowest operating mode 31).
    /// </summary>
    [Collection("CommunicationManager")]
    public class Dali102Tests : FeatureBusTest
    {
        private const ushort Bank = 0x5F00;
        private const string ScriptId = "GetString12887";

        private readonly Plugin _plugin = new Plugin();

        public Dali102Tests()
        {
            Gear.MemoryBanks[Bank] = new byte[32];
        }

        private static Dali102ViewModelData Data(FeatureViewModel model) => (Dali102ViewModelData)model;

        [Fact]
        public void ReadsTheSettingsBlockIntoTheModel()
        {
            var block = new byte[] { 200, 180, 10, 250, 7, 3, 1, 2, 5, 0, 0x80, 0x01 }
                .Concat(Enumerable.Range(100, 16).Select(i => (byte)i)).ToArray();
            block.CopyTo(Gear.MemoryBanks[Bank], 4);

            var read = Data(Read(Handler(_plugin, ScriptId)));

            Assert.Equal(new byte[] { 200, 180, 10, 250, 7, 3, 1, 2, 5, 0 },
                new[] { read.PowerOnLevel, read.SystemFailureLevel, read.MinLevel, read.MaxLevel, read.FadeRate, read.FadeTime,
                        read.ExtendedFadeTimeBase, read.ExtendedFadeTimeMultiplier, read.ShortAddress, read.OperatingMode }.Select(p => p.Value));
            Assert.Equal(0x8001, read.GearGroups.Value);
            Assert.True(read.GearGroup0 && read.GearGroup15 && !read.GearGroup1);
            Assert.Equal(100, read.Scene0.Value);
            Assert.Equal(115, read.Scene15.Value);
        }

        [Fact]
        public void WritesTheSettingsAndReadsThemBackEqual()
        {
            var handler = Handler(_plugin, ScriptId);
            var model = Data(handler.Model);
            model.PowerOnLevel.Value = 120;
            model.FadeRate.Value = 9;
            model.GearGroup3 = true;
            model.Scene7.Value = 77;

            Write(handler);
            var read = Data(Read(handler));

            Assert.True(model.EqualsViewModelFromDevice(read, false, true));
            Assert.Equal(0x1000, read.GearGroups.Value);
            Assert.Equal(0xFF, Gear.MemoryBanks[Bank][2]);
        }

        [Fact]
        public void SavesAndLoadsTheSettingsAndRefusesDataMissingOne()
        {
            var handler = Handler(_plugin, ScriptId);
            var file = (IFileDataHandler)handler;
            Data(handler.Model).ShortAddress.Value = 12;
            Data(handler.Model).GearGroups.Value = 0x0300;

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, true, true));
            saved.ItemData.Remove(FeatureSet.Dali102.Scene9);

            Assert.Equal((12, 0x0300), (loaded.ShortAddress.Value, loaded.GearGroups.Value));
            Assert.Null(file.SetFeatureData(saved, true, true));
        }

        [Fact]
        public void TakesTheLowestLevelFromTheDevice()
        {
            var model = Data(_plugin.GetViewModel(1));

            _plugin.InitializeViewModel(new DeviceProperties { MinimumDimLevel = 10 }, model);

            var lowest = (byte)Dali.LightLevelToArcPower(10);
            Assert.Equal((lowest, lowest, lowest, (byte)254), (model.MinLevel.Min, model.MinLevel.Value, model.MaxLevel.Min, model.MinLevel.Max));
            Assert.Throws<InvalidCastException>(() => _plugin.InitializeViewModel(null, new Tests.FeatureGenerics.LampViewModel()));
        }

        [Theory]
        [InlineData(40, 5, 20, 10, false)]
        [InlineData(30, 0, 10, 20, true)]
        public void FlagsAndCorrectsShortAddressOperatingModeAndLevelOrder(byte shortAddress, byte mode, byte min, byte max, bool valid)
        {
            var model = Data(_plugin.GetViewModel(1));
            _plugin.InitializeViewModel(new DeviceProperties(), model);
            model.UnsubscribeEvents();
            model.ShortAddress.Value = shortAddress;
            model.OperatingMode.Value = mode;
            model.MaxLevel.Value = max;
            model.MinLevel.Value = min;

            model.Validate();
            var flagged = (model.ShortAddress.IsValid, model.OperatingMode.IsValid, model.MinLevel.IsValid, model.MaxLevel.IsValid);
            model.ValidateAndCorrect();

            Assert.Equal((valid, valid, valid, valid), flagged);
            Assert.Equal(valid ? (shortAddress, mode, max) : ((byte)29, (byte)31, min),
                (model.ShortAddress.Value, model.OperatingMode.Value, model.MaxLevel.Value));
        }
    }
}
