using System.Collections.Generic;
using FeatureGenerics.DataHandler;
using FeatureLsi;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureLsi.FeatureLsi;

namespace Tests.FeatureLsi
{
    /// <summary>
    /// The bank, addresses, shifts, masks and limits of the settings are hidden; their placeholders
    /// give each its index: bank 11, polarity at 3, enabled at 5, mode at 6, the dim levels at 7 and
    /// 9, fade on at 14, hold off at 16, fade off at 18, switch off at 19 and output off at 20 (the
    /// low byte of the switch off delay), two-byte values split by a shift of 9 and a mask of 12.
    /// The values are chosen to pass through them.
    /// </summary>
    [Collection("CommunicationManager")]
    public class LsiTests : FeatureBusTest
    {
        private const ushort Bank = 11;

        private readonly Plugin _plugin = new Plugin();

        public LsiTests()
        {
            Gear.MemoryBanks[Bank] = new byte[24];
        }

        private FeatureDataHandlerBase Handler(int version = 2)
        {
            var handler = Handler(_plugin, LsiFeatures.GetLightSensorInfo, version);
            handler.Model.HasEnabled = true;
            return handler;
        }

        private static object[] Values(LsiViewModelData m) => new object[] { m.FeatureEnabled, m.Mode.Value, m.ActiveDimLevel.Value,
            m.InactiveDimLevel.Value, m.Polarity.Value, m.FadeOnTime.Value, m.HoldOffDelay.Value, m.FadeOffTime.Value,
            m.SwitchOffDelay.Value, m.EnableOutputOff.Value };

        [Fact]
        public void ReadsTheEnabledFlagAndTheSettings()
        {
            var bank = Gear.MemoryBanks[Bank];
            bank[3] = 0;
            bank[5] = 1;
            bank[6] = 1;
            bank[8] = 13;
            bank[10] = 8;
            bank[14] = 7;
            bank[17] = 200;
            bank[18] = 15;
            bank[20] = 1;

            var read = (LsiViewModelData)Read(Handler());

            Assert.Equal(new object[] { true, 1, 13, 8, 0, 7, 200, 15, 1, true }, Values(read));
        }

        [Fact]
        public void WritesTheEnabledFlagAndTheSettingsAndReadsThemBackEqual()
        {
            var handler = Handler();
            var model = (LsiViewModelData)handler.Model;
            model.FeatureEnabled = true;
            model.Mode.Value = 1;
            model.ActiveDimLevel.Value = 12;
            model.InactiveDimLevel.Value = 4;
            model.Polarity.Value = 0;
            model.FadeOnTime.Value = 9;
            model.HoldOffDelay.Value = 8;
            model.FadeOffTime.Value = 3;

            Write(handler);
            var read = (LsiViewModelData)Read(handler);

            Assert.Equal(Values(model), Values(read));
            Assert.Equal(0xFF, Gear.MemoryBanks[Bank][2]);
        }

        [Fact]
        public void SavesAndLoadsTheSettingsAndRefusesDataWithoutOne()
        {
            var handler = Handler();
            var file = (IFileDataHandler)handler;
            var model = (LsiViewModelData)handler.Model;
            var errors = new List<string>();
            handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            model.FeatureEnabled = true;
            model.FadeOffTime.Value = 11;
            model.SwitchOffDelay.Value = 120;

            var saved = file.GetFeatureData(true);
            var loaded = (LsiViewModelData)file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.Lsi.HoldOffDelay);

            Assert.Equal(Values(model), Values(loaded));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }

        [Fact]
        public void ConvertsVersionOnePercentagesToLevelsAndRefusesANewerVersion()
        {
            var older = Handler(1);
            var newer = Handler();
            var errors = new List<string>();
            newer.ErrorMessage += (s, e) => errors.Add(e.Message);
            ((LsiViewModelData)older.Model).ActiveDimLevel.Value = 4;
            ((LsiViewModelData)older.Model).InactiveDimLevel.Value = 5;
            var data = ((IFileDataHandler)older).GetFeatureData(true);
            var newerData = ((IFileDataHandler)newer).GetFeatureData(true);
            newerData.FeatureVersion = 3;

            var loaded = (LsiViewModelData)((IFileDataHandler)newer).SetFeatureData(data, true, true);

            Assert.Equal((10, 13), (loaded.ActiveDimLevel.Value, loaded.InactiveDimLevel.Value));
            Assert.Null(((IFileDataHandler)newer).SetFeatureData(newerData, true, true));
            Assert.Single(errors);
        }

        [Fact]
        public void ConvertsVersionZeroPercentagesToLevels()
        {
            var older = Handler(0);
            ((LsiViewModelData)older.Model).ActiveDimLevel.Value = 4;
            ((LsiViewModelData)older.Model).InactiveDimLevel.Value = 5;
            var data = ((IFileDataHandler)older).GetFeatureData(true);

            var loaded = (LsiViewModelData)((IFileDataHandler)Handler()).SetFeatureData(data, true, true);

            Assert.Equal((10, 13), (loaded.ActiveDimLevel.Value, loaded.InactiveDimLevel.Value));
        }
    }
}
