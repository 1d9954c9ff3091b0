using System;
using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureOccupancyDaylight;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureOccupancyDaylight.FeatureOccupancyDaylight;

namespace Tests.FeatureOccupancyDaylight
{
    /// <summary>
    /// The device configuration bank holds hold time, prolong time and grace fading from 3 and the
    /// background level at 9, the occupancy mode at 10 and the eco level at 11; the system
    /// configuration bank the three flags from 3. The limits are hidden numbers, so the values stay
    /// within the placeholders' ranges.
    /// </summary>
    [Collection("CommunicationManager")]
    public class OccupancyDaylightTests : FeatureBusTest
    {
        private const ushort DevConfig = 0x6430;
        private const ushort SysConfig = 0x6431;

        private readonly Plugin _plugin = new Plugin();
        private readonly FeatureDataHandlerBase _handler;

        public OccupancyDaylightTests()
        {
            Gear.MemoryBanks[DevConfig] = new byte[16];
            Gear.MemoryBanks[SysConfig] = new byte[16];
            _handler = Handler(_plugin, Plugin.ModeAndEcoLevelScriptId, 3);
            _plugin.InitializeViewModel(new DeviceProperties(), _handler.Model);
        }

        private OccupancyDaylightViewModelData Model => (OccupancyDaylightViewModelData)_handler.Model;

        private static void SetValues(OccupancyDaylightViewModelData model, params int[] values)
        {
            model.HoldTime.Value = values[0];
            model.ProlongTime.Value = values[1];
            model.GraceFading.Value = values[2];
            model.BackgroundLightLevel.Value = values[3];
            model.LedIndicator.Value = true;
            model.Occupancy.Value = false;
            model.DaylightBasedControl.Value = true;
            model.OccupancyMode.Value = (byte)values[4];
            model.EcoLevel.Value = (byte)values[5];
            model.Validate();
        }

        private static object[] Values(OccupancyDaylightViewModelData model) => new object[]
        {
            model.HoldTime.Value, model.ProlongTime.Value, model.GraceFading.Value, model.BackgroundLightLevel.Value,
            model.LedIndicator.Value, model.Occupancy.Value, model.DaylightBasedControl.Value, (int)model.OccupancyMode.Value, (int)model.EcoLevel.Value
        };

        [Fact]
        public void ReadsTheSettingsOfBothBanksWithModeAndEcoLevel()
        {
            new byte[] { 5, 2, 7, 0, 0, 0, 9, 1, 10 }.CopyTo(Gear.MemoryBanks[DevConfig], 3);
            new byte[] { 1, 0, 1 }.CopyTo(Gear.MemoryBanks[SysConfig], 3);

            var read = (OccupancyDaylightViewModelData)Read(_handler);

            Assert.Equal(new object[] { 5, 2, 7, 9, true, false, true, 1, 10 }, Values(read));
        }

        [Fact]
        public void WritesIntoTheUnlockedBanksAndReadsBackEqual()
        {
            SetValues(Model, 4, 3, 6, 8, 1, 9);

            Write(_handler);
            var read = Read(_handler);

            Assert.Equal(new byte[] { 0xFF, 4, 3, 6 }, Gear.MemoryBanks[DevConfig].Skip(2).Take(4));
            Assert.True(read.EqualsViewModelFromDevice(Model, false, true));
        }

        [Fact]
        public void WritingLeavesTheBytesBetweenTheSettingsAsTheyAre()
        {
            new byte[] { 21, 22, 23 }.CopyTo(Gear.MemoryBanks[DevConfig], 6);
            new byte[] { 31, 32, 33 }.CopyTo(Gear.MemoryBanks[SysConfig], 6);
            SetValues(Model, 4, 3, 6, 8, 1, 9);

            Write(_handler);

            Assert.Equal(new byte[] { 4, 3, 6, 21, 22, 23, 8 }, Gear.MemoryBanks[DevConfig].Skip(3).Take(7));
            Assert.Equal(new byte[] { 1, 0, 1, 31, 32, 33 }, Gear.MemoryBanks[SysConfig].Skip(3).Take(6));
        }

        [Fact]
        public void RefusesAHoldTimeBelowOneBeforeWriting()
        {
            SetValues(Model, 4, 3, 6, 8, 1, 9);
            Model.HoldTime.Value = 0;

            Assert.Throws<ArgumentException>(() => _handler.WriteConfiguration());
        }

        [Fact]
        public void SavesAndLoadsTheSettingsAndRefusesDataWithoutTheEcoLevel()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            SetValues(Model, 2, 1, 3, 4, 1, 12);

            var saved = file.GetFeatureData(true);
            var loaded = (OccupancyDaylightViewModelData)file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.OccupancyDaylight.EcoLevel);

            Assert.Equal(Values(Model), Values(loaded));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }

        [Fact]
        public void TakesModeAndEcoLevelFromVersionOneOnAndRefusesAForeignModel()
        {
            var older = (OccupancyDaylightViewModelData)_plugin.GetViewModel(0);

            _plugin.InitializeViewModel(new DeviceProperties(), older);

            Assert.Equal((true, false), (Model.HasScriptV2Values, older.HasScriptV2Values));
            Assert.Throws<InvalidCastException>(() => _plugin.InitializeViewModel(new DeviceProperties(), new global::FeatureComBox.FeatureComBox().GetViewModel(1)));
        }
    }
}
