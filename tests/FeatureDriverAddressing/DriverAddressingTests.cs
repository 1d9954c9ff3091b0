using System;
using DeviceLayerInterface;
using FeatureDriverAddressing;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;
using Xunit;
using Plugin = FeatureDriverAddressing.FeatureDriverAddressing;

namespace Tests.FeatureDriverAddressing
{
    /// <summary>
    /// The device scripts address the driver's bank through the hidden constant table, whose
    /// placeholders give each constant its own index; their reads and writes cannot reach the
    /// driver with them, so the tests stay with the file, the device limits and the script's rules.
    /// </summary>
    public class DriverAddressingTests
    {
        private readonly Plugin _plugin = new Plugin();

        private DriverAddressingViewModel Model(int version, byte? personalities = 4)
        {
            var model = (DriverAddressingViewModel)_plugin.GetViewModel(version);
            _plugin.InitializeViewModel(new DeviceProperties { NrOfDmxPersonalities = personalities }, model);
            return model;
        }

        private IFileDataHandler File(DriverAddressingViewModel model) => (IFileDataHandler)_plugin.GetDataHandler(model);

        private FeatureData Saved(int version, byte personality)
        {
            var model = Model(version);
            model.DmxAddress.Value = 3;
            model.Personality.Value = personality;
            model.GroupSize.Value = 5;
            model.GroupAddress.Value = 2;
            model.Validate();
            return File(model).GetFeatureData(true);
        }

        [Fact]
        public void SavesAndLoadsAddressPersonalityAndGroupingAndRefusesDataWithoutGrouping()
        {
            var saved = Saved(2, 4);

            var loaded = (DriverAddressingViewModelData)File(Model(2)).SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.DriverAddressing.Grouping);

            Assert.Equal((3, (byte)4, 5, 2), (loaded.DmxAddress.Value, loaded.Personality.Value, loaded.GroupSize.Value, loaded.GroupAddress.Value));
            Assert.True(loaded.IsValid);
            Assert.Null(File(Model(2)).SetFeatureData(saved, true, true));
        }

        [Fact]
        public void AVersion1FileGetsTheFirstPersonalityAndOnlyTheFirstPersonalityGoesBackToVersion1()
        {
            var version1 = File(Model(1));

            var upgraded = (DriverAddressingViewModelData)File(Model(2)).SetFeatureData(Saved(1, 1), true, true);

            Assert.Equal((byte)1, upgraded.Personality.Value);
            Assert.NotNull(version1.SetFeatureData(Saved(2, 1), true, true));
            Assert.Null(version1.SetFeatureData(Saved(2, 3), true, true));
        }

        [Fact]
        public void AVersion2FileWithoutPersonalityLoadsIntoVersion1()
        {
            var saved = Saved(2, 1);
            saved.ItemData.Remove(FeatureSet.DriverAddressing.Personality);

            var loaded = (DriverAddressingViewModelData)File(Model(1)).SetFeatureData(saved, true, true);

            Assert.Equal((3, 5, 2), (loaded.DmxAddress.Value, loaded.GroupSize.Value, loaded.GroupAddress.Value));
        }

        [Fact]
        public void FromVersion2TheDeviceGivesThePersonalities()
        {
            var version1 = Model(1);
            var counted = Model(2);
            var uncounted = Model(2, null);

            Assert.False(version1.HasPersonality);
            Assert.True(counted.HasPersonality && uncounted.HasPersonality);
            Assert.Equal((4, 1), (counted.NrOfDmxPersonalities, uncounted.NrOfDmxPersonalities));
            Assert.Throws<ArgumentException>(() => _plugin.InitializeViewModel(null, null));
        }

        [Fact]
        public void RefusesToWriteAStartAddressAboveTheLimit()
        {
            var model = Model(2);
            var handler = _plugin.GetDataHandler(model);
            handler.Script = _plugin.GetScript("FeatureDriverAddressingScriptIdV2", null);
            model.UnsubscribeEvents();
            model.DmxAddress.Value = model.DmxAddress.Max + 1;

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
        }
    }
}
