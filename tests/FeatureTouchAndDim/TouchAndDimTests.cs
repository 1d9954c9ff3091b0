using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.DataHandler;
using FeatureTouchAndDim;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureTouchAndDim.FeatureTouchAndDim;

namespace Tests.FeatureTouchAndDim
{
    /// <summary>
    /// The newest script (version 3) reads and writes the feature bank directly; the older ones write
    /// their values as command entries into the controls command bank.
    /// </summary>
    [Collection("CommunicationManager")]
    public class TouchAndDimTests : FeatureBusTest
    {
        private const ushort FeatureBank = 0x6411;
        private const ushort CommandBank = 0x6402;

        private readonly Plugin _plugin = new Plugin();

        public TouchAndDimTests()
        {
            // Brown-out level at 4, ignore toggle limits at 5, enabled at 6.
            Gear.MemoryBanks[FeatureBank] = new byte[] { 6, 0, 0, 0, 30, 1, 0 };
            Gear.MemoryBanks[CommandBank] = new byte[16];
        }

        private static TouchAndDimViewModelData Model(FeatureDataHandlerBase handler) => (TouchAndDimViewModelData)handler.Model;

        [Theory]
        [InlineData(30, 30, false)]
        [InlineData(4, 0, true)]
        public void ReadsTheSettingsWithLevelFourMeaningTheLastKnownLevel(byte stored, int level, bool lastKnown)
        {
            Gear.MemoryBanks[FeatureBank][4] = stored;
            var handler = Handler(_plugin, "StoreTouchStates", 3);

            var read = (TouchAndDimViewModelData)Read(handler);

            Assert.Equal((level, lastKnown, true, false), (read.BrownOutLevel.Value, read.UseLastKnownLevel.Value, read.IgnoreToggleLimits.Value, read.FeatureEnabled));
        }

        [Fact]
        public void WritesTheSettingsIntoTheFeatureBankAndReadsThemBackEqual()
        {
            var handler = Handler(_plugin, "StoreTouchStates", 3);
            var model = Model(handler);
            model.FeatureEnabled = true;
            model.UseLastKnownLevel.Value = false;
            model.BrownOutLevel.Value = 55;
            model.IgnoreToggleLimits.Value = false;

            Write(handler);
            var read = Read(handler);

            Assert.Equal(new byte[] { 55, 0, 1 }, Gear.MemoryBanks[FeatureBank].Skip(4));
            Assert.True(read.EqualsViewModelFromDevice(model, true, true));
        }

        [Fact]
        public void OlderScriptWritesTheLastKnownLevelAndTheToggleFlagAsCommandEntries()
        {
            var handler = Handler(_plugin, "ClearTouchStates", 2);
            Model(handler).IgnoreToggleLimits.Value = true;

            Write(handler);

            // The level entry (4, 0, 0x75, checksum) lies under the toggle entry (1, 0x78, checksum).
            Assert.Equal(new byte[] { 4, 1, 0x78, 0x87 }, Gear.MemoryBanks[CommandBank].Skip(10).Take(4));
            Assert.Equal(new byte[] { 6, 0, 0, 0, 30, 1, 0 }, Gear.MemoryBanks[FeatureBank]);
        }

        [Fact]
        public void RefusesToWriteALevelAboveOneHundred()
        {
            var handler = Handler(_plugin, "GetTouchStates", 1);
            var model = Model(handler);
            model.UnsubscribeEvents();
            model.UseLastKnownLevel.Value = false;
            model.BrownOutLevel.Value = 101;

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
            Assert.Equal(new byte[16], Gear.MemoryBanks[CommandBank]);
        }

        [Fact]
        public void SavesAndLoadsTheSettingsAndRefusesDataMissingTheEnabledFlag()
        {
            var handler = Handler(_plugin, "StoreTouchStates", 3);
            var file = (IFileDataHandler)handler;
            var errors = new List<string>();
            handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            var model = Model(handler);
            model.FeatureEnabled = true;
            model.UseLastKnownLevel.Value = false;
            model.BrownOutLevel.Value = 70;
            model.IgnoreToggleLimits.Value = true;

            var saved = file.GetFeatureData(true);
            var loaded = file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.TouchAndDim.Enabled);

            Assert.True(loaded.EqualsViewModelFromDevice(model, true, true));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(4, false)]
        public void LoadsOlderDataAsEnabledWithTheToggleLimitsKeptAndRefusesNewerData(int version, bool loads)
        {
            var old = (IFileDataHandler)_plugin.GetDataHandler(_plugin.GetViewModel(version));
            var data = old.GetFeatureData(true);
            data.ItemData[FeatureSet.TouchAndDim.BrownOutLevel].FeatureData.Rows[0][0] = 20;
            var handler = _plugin.GetDataHandler(_plugin.GetViewModel(3));

            var loaded = (TouchAndDimViewModelData)((IFileDataHandler)handler).SetFeatureData(data, true, true);

            Assert.Equal(loads, loaded != null);
            if (loads)
                Assert.Equal((20, false, false, true), (loaded.BrownOutLevel.Value, loaded.UseLastKnownLevel.Value, loaded.IgnoreToggleLimits.Value, loaded.FeatureEnabled));
        }
    }
}
