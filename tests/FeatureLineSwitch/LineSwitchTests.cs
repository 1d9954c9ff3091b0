using System.Collections.Generic;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureLineSwitch;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureLineSwitch.FeatureLineSwitch;

namespace Tests.FeatureLineSwitch
{
    /// <summary>
    /// The voltage levels sit in bank 0x6405 (active level at 4 and inactive at 6, both two bytes
    /// scaled by 255, polarity at 8); the minimum dim level is asked by command and, where the
    /// driver does not answer, read from bank 0x6432 at 0x41. The script ids are hidden; the
    /// memory-bank script ("GetString12734") is used. Its level write, the enabled flag and the
    /// fade values lie at hidden addresses and lengths, so those are not driven here.
    /// </summary>
    [Collection("CommunicationManager")]
    public class LineSwitchTests : FeatureBusTest
    {
        private const ushort Bank = 0x6405;
        private const ushort PropertiesBank = 0x6432;

        private readonly Plugin _plugin = new Plugin();

        public LineSwitchTests()
        {
            Gear.MemoryBanks[Bank] = new byte[16];
            Gear.MemoryBanks[PropertiesBank] = new byte[0x50];
        }

        private FeatureDataHandlerBase Handler(int version) => Handler(_plugin, "GetString12734", version);

        [Theory]
        [InlineData(1, 200, 50)]
        [InlineData(0, 50, 200)]
        public void ReadsTheVoltageLevelsByPolarityAndTheMinimumDimLevel(byte polarity, int high, int low)
        {
            new byte[] { 0xC7, 0x38, 0x31, 0xCE, polarity }.CopyTo(Gear.MemoryBanks[Bank], 4);
            Gear.MemoryBanks[PropertiesBank][0x41] = 3;

            var handler = Handler(1);
            _plugin.InitializeViewModel(new DeviceProperties { LineSwitchHasEnabled = false }, handler.Model);

            var read = (LineSwitchViewModelData)Read(handler);

            Assert.Equal((high, low, 3), (read.HighVoltageLevel.Value, read.LowVoltageLevel.Value, read.MinDimLevel.Value));
        }

        [Theory]
        [InlineData(1, null, false)]
        [InlineData(4, null, true)]
        [InlineData(4, false, false)]
        public void TheDeviceDecidesTheEnabledFlagFadeValuesAndLevelTwoFromVersionTwo(int version, bool? hasLevelTwo, bool expected)
        {
            var model = (LineSwitchViewModelData)_plugin.GetViewModel(version, null, null);

            _plugin.InitializeViewModel(new DeviceProperties { LineSwitchHasEnabled = true, LineSwitchShowFadeOptions = true, LineSwitchHasLevelTwo = hasLevelTwo }, model);

            Assert.Equal((true, true, expected), (model.HasEnabled, model.HasFadeValues, model.HasSecondEnabled));
        }

        [Fact]
        public void SavesAndLoadsAllItemsOfAVersionFourModel()
        {
            var handler = Handler(4);
            var file = (IFileDataHandler)handler;
            var model = (LineSwitchViewModelData)handler.Model;
            _plugin.InitializeViewModel(new DeviceProperties { LineSwitchHasEnabled = true, LineSwitchShowFadeOptions = true }, model);
            model.FeatureEnabled = false;
            model.HighVoltageLevel.Value = 4;
            model.LowVoltageLevel.Value = 2;
            model.FadeOnTime.Value = 7;
            model.SwitchOffDelayTime.Value = 9;
            model.LevelTwoEnabled.Value = true;
            model.LevelTwo.Value = 30;

            var loaded = file.SetFeatureData(file.GetFeatureData(true), true, true);

            Assert.True(loaded.EqualsViewModelFromDevice(model, true, true));
            Assert.False(loaded.FeatureEnabled);
        }

        [Fact]
        public void ConvertsSavedDataDownAndUpAndRefusesAnUnknownVersion()
        {
            var errors = new List<string>();
            var newer = Handler(4);
            var older = Handler(1);
            newer.ErrorMessage += (s, e) => errors.Add(e.Message);
            _plugin.InitializeViewModel(new DeviceProperties { LineSwitchShowFadeOptions = true }, newer.Model);
            ((LineSwitchViewModelData)newer.Model).LowVoltageLevel.Value = 1;
            ((LineSwitchViewModelData)older.Model).HighVoltageLevel.Value = 3;

            var down = (LineSwitchViewModelData)((IFileDataHandler)older).SetFeatureData(((IFileDataHandler)newer).GetFeatureData(true), true, true);
            var up = (LineSwitchViewModelData)((IFileDataHandler)newer).SetFeatureData(((IFileDataHandler)older).GetFeatureData(true), true, true);
            var unknown = ((IFileDataHandler)newer).GetFeatureData(true);
            unknown.FeatureVersion = 5;

            Assert.Equal(1, down.LowVoltageLevel.Value);
            Assert.Equal((3, false, 0), (up.HighVoltageLevel.Value, up.LevelTwoEnabled.Value, up.FadeOnTime.Value));
            Assert.Null(((IFileDataHandler)newer).SetFeatureData(unknown, true, true));
            Assert.Single(errors);
        }
    }
}
