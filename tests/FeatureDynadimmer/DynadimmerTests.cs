using System;
using System.Linq;
using DeviceLayerInterface;
using FeatureDynadimmer;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureDynadimmer.FeatureDynadimmer;
using LedPlugin = FeatureDynadimmer.FeatureDynadimmerLed;

namespace Tests.FeatureDynadimmer
{
    /// <summary>
    /// The dimmer's scripts: the schedule script talks to the driver through command entries and
    /// scene registers, the scenes script keeps everything in one scenes bank, the LED script keeps
    /// its scenes, settings and midnight line in three banks (hidden places given by their
    /// placeholders).
    /// </summary>
    [Collection("CommunicationManager")]
    public class DynadimmerTests : FeatureBusTest
    {
        private const ushort ScenesBank = 0x0140;
        private const ushort MinimumDimLevelBank = 0x0141;
        private const ushort LedSettingsBank = 0x0150;
        private const ushort LedScenesBank = 0x0151;
        private const ushort LedMidnightBank = 0x0152;

        public DynadimmerTests()
        {
            foreach (var bank in new ushort[] { ScenesBank, MinimumDimLevelBank, LedSettingsBank, LedScenesBank, LedMidnightBank, 0x0067, 0x0131, 0x0160 })
                Gear.MemoryBanks[bank] = new byte[160];
        }

        private static DynadimmerViewModelData Data(FeatureViewModel model) => (DynadimmerViewModelData)model;

        private static string Scenes(DynadimmerViewModelData model) =>
            string.Join(" ", model.Schedule.Parameters.Select(s => $"{s.Time.Value:HH:mm}/{s.DimLevel.Value}/{s.FadeTime.Value}").OrderBy(s => s));

        private static void SetScenes(DynadimmerViewModelData model, params (int Hour, int Minute, int Level, int Fade)[] scenes)
        {
            model.UnsubscribeEvents();
            model.Schedule.Parameters.Clear();
            foreach (var (hour, minute, level, fade) in scenes)
            {
                var scene = new DynadimScene();
                scene.Time.Value = DateTime.Today.AddHours(hour).AddMinutes(minute);
                scene.DimLevel.Value = level;
                scene.FadeTime.Value = fade;
                model.Schedule.Parameters.Add(scene);
            }
        }

        private FeatureDataHandlerBase ScenesHandler()
        {
            var plugin = new Plugin();
            var handler = Handler(plugin, "ScriptScenes", 2);
            plugin.InitializeViewModel(null, handler.Model);
            handler.Model.HasEnabled = true;
            return handler;
        }

        private FeatureDataHandlerBase LedHandler()
        {
            var plugin = new LedPlugin();
            var handler = Handler(plugin, "ScriptDimLevel");
            plugin.InitializeViewModel(null, handler.Model);
            Data(handler.Model).HasOverride = true;
            return handler;
        }

        [Fact]
        public void ReadsTheScheduleAndItsSettingsFromTheScenesBank()
        {
            var bank = Gear.MemoryBanks[ScenesBank];
            bank[3] = 1;
            bank[5] = 1;
            bank[11] = 30;
            bank[13] = 2;
            new byte[] { 22, 30, 40, 10, 0 }.CopyTo(bank, 14);
            new byte[] { 2, 0, 20, 44, 1 }.CopyTo(bank, 25);
            Gear.MemoryBanks[MinimumDimLevelBank][3] = 15;

            var read = Data(Read(ScenesHandler()));

            Assert.Equal("02:00/20/300 22:30/40/10", Scenes(read));
            Assert.Equal((true, 15, 30, true, true), (read.FeatureEnabled, read.MinDimLevel.Value, read.MidnightOffset.Value, read.TimeBased.Value, read.OverrideEnabled.Value));
            Assert.Equal(2, read.NumberOfScenes);
        }

        [Fact]
        public void WritesTheScheduleIntoTheScenesBankAndReadsItBackEqual()
        {
            var handler = ScenesHandler();
            var model = Data(handler.Model);
            SetScenes(model, (21, 15, 60, 30), (3, 45, 25, 5));
            model.MidnightOffset.Value = 30;
            model.TimeBased.Value = true;
            model.OverrideEnabled.Value = false;
            model.FeatureEnabled = true;

            Write(handler);
            var read = Data(Read(handler));

            Assert.Equal("03:45/25/5 21:15/60/30", Scenes(read));
            Assert.Equal((true, 30, true, false), (read.FeatureEnabled, read.MidnightOffset.Value, read.TimeBased.Value, read.OverrideEnabled.Value));
            Assert.Equal(new byte[] { 3, 0xFF, 0xFF }, new[] { Gear.MemoryBanks[ScenesBank][5], Gear.MemoryBanks[ScenesBank][14 + 2 * 11], Gear.MemoryBanks[ScenesBank][2] });
        }

        [Fact]
        public void TheScheduleScriptReadsItsRegistersAndWritesTheSwitchAsACommandEntry()
        {
            var handler = Handler(new Plugin(), "ScriptDimLevel");
            handler.Model.HasEnabled = true;
            Gear.MemoryBanks[0x0067][0x0B] = 0x08;
            Gear.MemoryBanks[0x0131][0x04] = 45;
            // The scene register at 0x08 holds the scene count at 0x0E.
            new byte[] { 0, 23, 15, 0xCE, 0x31, 0, 1, 0, 0, 0, 0, 0, 20 }.CopyTo(Gear.MemoryBanks[0x0131], 0x08);

            var read = Data(Read(handler));
            handler.Model.FeatureEnabled = true;
            Run(handler, handler.WriteEnabled);

            Assert.Equal("23:15/50/20", Scenes(read));
            Assert.Equal((true, 45), (read.FeatureEnabled, read.MidnightOffset.Value));
            Assert.Equal(new byte[] { 1, 0x04, 0x01 }, new ArraySegment<byte>(Gear.MemoryBanks[0x0160], 10, 3));
        }

        /// <summary>
        /// One scene only: the script reads every scene place in one action and rebuilds the list
        /// in the order the answers come, which the layer does not keep.
        /// </summary>
        [Fact]
        public void TheLedScriptScalesTheLevelAndReadsTheScheduleBackEqual()
        {
            var handler = LedHandler();
            var model = Data(handler.Model);
            model.MaxNumberOfScenes = 1;
            SetScenes(model, (22, 0, 100, 0));
            model.MidnightOffset.Value = 120;
            model.TimeBased.Value = true;
            model.OverrideEnabled.Value = true;

            Write(handler);
            var read = Data(Read(handler));

            Assert.Equal("22:00/100/0", Scenes(read));
            Assert.Equal((120, true, true), (read.MidnightOffset.Value, read.TimeBased.Value, read.OverrideEnabled.Value));
            Assert.Equal(new byte[] { 22, 0, 65, 0xFF }, new[] { Gear.MemoryBanks[LedScenesBank][3], Gear.MemoryBanks[LedScenesBank][4], Gear.MemoryBanks[LedScenesBank][5], Gear.MemoryBanks[LedScenesBank][2] });
            Assert.Equal(0, Gear.MemoryBanks[LedSettingsBank][3]);
        }

        [Fact]
        public void TheLedFeatureSavesAndLoadsItsScheduleAndRefusesDataWithoutTheOverride()
        {
            var handler = LedHandler();
            var file = (IFileDataHandler)handler;
            var model = Data(handler.Model);
            SetScenes(model, (2, 0, 30, 1), (20, 30, 70, 1));
            model.MidnightOffset.Value = 60;
            model.Validate();

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, true, true));
            saved.ItemData.Remove(FeatureSet.DynadimLed.Override);

            Assert.Equal("02:00/30/0 20:30/70/0", Scenes(loaded));
            Assert.Equal(60, loaded.MidnightOffset.Value);
            Assert.Null(file.SetFeatureData(saved, true, true));
        }

        [Fact]
        public void TheLedFeatureLoadsASceneAtHour24AsMidnight()
        {
            var handler = LedHandler();
            var file = (IFileDataHandler)handler;
            SetScenes(Data(handler.Model), (2, 0, 30, 1), (20, 30, 70, 1));
            handler.Model.Validate();
            var saved = file.GetFeatureData(true);
            saved.ItemData[FeatureSet.DynadimLed.Scenes].FeatureData.Rows[1]["Hours"] = 24;
            saved.ItemData[FeatureSet.DynadimLed.Scenes].FeatureData.Rows[1]["Minutes"] = 0;

            var loaded = Data(file.SetFeatureData(saved, true, true));

            Assert.Equal("00:00/70/0 02:00/30/0", Scenes(loaded));
        }

        [Fact]
        public void RefusesALedSceneAboveFullLevelAndAMidnightLineOutsideItsRange()
        {
            var handler = LedHandler();
            var model = Data(handler.Model);
            SetScenes(model, (22, 0, 101, 0));

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
            model.MidnightOffset.Value = 144;
            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
        }

        [Fact]
        public void TakesTheDevicesKindOverrideAndSceneCountAndTheLedLimits()
        {
            var plugin = new Plugin();
            var version1 = Data(plugin.GetViewModel(1, null, null));
            var version2 = Data(plugin.GetViewModel(2, null, null));
            var led = Data(new LedPlugin().GetViewModel(1, null, null));

            plugin.InitializeViewModel(new DeviceProperties { ShowTimeBased = DynadimTimeBased.Off, DynadimMaxNumberOfScenes = 8, MinimumDimLevel = 12 }, version1);
            plugin.InitializeViewModel(new DeviceProperties { ShowOverride = false }, version2);
            new LedPlugin().InitializeViewModel(null, led);

            Assert.Equal((DynadimTimeBased.Off, 8, 12, false), (version1.TimeBasedType, version1.MaxNumberOfScenes, version1.MinDimLevel.Value, version1.HasOverride));
            Assert.False(version2.HasOverride);
            Assert.True(version2.HasFadeTime);
            Assert.Equal((0, 143, true), (led.MidnightOffset.Min, led.MidnightOffset.Max, led.HasEnabled));
        }

        [Fact]
        public void SendsTheDemoLevelToTheDevice()
        {
            var handler = ScenesHandler();

            ((DynadimmerViewModel)handler.Model).DemoLightLevel = 10;

            WaitFor(() => Gear.ActualLevel == Dali.LightLevelToArcPower(10));
        }
    }
}
