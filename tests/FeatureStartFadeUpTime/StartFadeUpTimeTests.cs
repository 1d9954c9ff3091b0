using System;
using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureStartFadeUpTime;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureStartFadeUpTime.FeatureStartFadeUpTime;

namespace Tests.FeatureStartFadeUpTime
{
    /// <summary>
    /// The bank, address, lengths and command entry layout are hidden; their placeholders give
    /// each its index: bank 9, the value at 5, read as three bytes of which the last two count,
    /// high byte first. The command entry of the first script takes the seventh byte of a two-byte
    /// value, so only the direct bank write is tested, and a written value does not read back.
    /// </summary>
    [Collection("CommunicationManager")]
    public class StartFadeUpTimeTests : FeatureBusTest
    {
        private const ushort Bank = 9;

        private readonly Plugin _plugin = new Plugin();

        public StartFadeUpTimeTests()
        {
            Gear.MemoryBanks[Bank] = new byte[10];
        }

        [Theory]
        [InlineData("Sy")]
        [InlineData("MySy")]
        public void ReadsTheFadeTimeOfTheDriver(string scriptId)
        {
            Gear.MemoryBanks[Bank][6] = 0x01;
            Gear.MemoryBanks[Bank][7] = 0x2C;

            var read = (AdjustableStartupTimeViewModelData)Read(Handler(_plugin, scriptId));

            Assert.Equal(300, read.AstValue.Value);
        }

        [Fact]
        public void WritesTheFadeTimeHighByteFirstIntoTheUnlockedBank()
        {
            var handler = Handler(_plugin, "SyDy");
            ((AdjustableStartupTimeViewModelData)handler.Model).AstValue.Value = 0xC8;

            Write(handler);

            Assert.Equal(new byte[] { 0xFF, 0, 0, 0x00, 0xC8 }, Gear.MemoryBanks[Bank].Skip(2).Take(5).ToArray());
        }

        [Fact]
        public void RefusesToWriteAFadeTimeAboveTwoHundredFifty()
        {
            var handler = Handler(_plugin, "SyDy");
            ((AdjustableStartupTimeViewModelData)handler.Model).AstValue.Value = 251;

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
            Assert.Equal(0, Gear.MemoryBanks[Bank][6]);
        }

        [Fact]
        public void TakesTheDeviceLimitsAndHasNoEnabledFlag()
        {
            var model = (AdjustableStartupTimeViewModelData)_plugin.GetViewModel(1);

            _plugin.InitializeViewModel(new DeviceProperties { MinimumAstValue = 10, MaximumAstValue = 200 }, model);
            model.AstValue.Value = 230;

            Assert.Equal((10, 200, 200), (model.AstValue.Min, model.AstValue.Max, model.AstValue.Value));
            Assert.False(model.HasEnabled);
        }

        [Fact]
        public void SavesAndLoadsTheFadeTimeAndRefusesDataWithoutIt()
        {
            var handler = Handler(_plugin, "Sy");
            var file = (IFileDataHandler)handler;
            var model = (AdjustableStartupTimeViewModelData)handler.Model;
            var errors = new List<string>();
            handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            model.AstValue.Value = 120;

            var saved = file.GetFeatureData(true);
            model.AstValue.Value = 5;
            var loaded = (AdjustableStartupTimeViewModelData)file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel);

            Assert.Equal(120, loaded.AstValue.Value);
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }
    }
}
