using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureSrBridgeLoadSpecification;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureSrBridgeLoadSpecification.FeatureSrBridgeLoadSpecification;

namespace Tests.FeatureSrBridgeLoadSpecification
{
    /// <summary>
    /// The six bytes from address 4 of bank 0x9D00 hold the power limit (big-endian, first two) and
    /// the minimum lamp detection dim level (last).
    /// </summary>
    [Collection("CommunicationManager")]
    public class SrBridgeLoadSpecificationTests : FeatureBusTest
    {
        private const ushort Bank = 0x9D00;

        private readonly Plugin _plugin = new Plugin();
        private readonly FeatureDataHandlerBase _handler;

        public SrBridgeLoadSpecificationTests()
        {
            Gear.MemoryBanks[Bank] = new byte[12];
            _handler = Handler(_plugin, SrBridgeLoadSpecificationFeatures.ScriptId);
            _plugin.InitializeViewModel(new DeviceProperties { SrbMaxPowerLimit = 2000 }, _handler.Model);
        }

        private SrBridgeLoadSpecificationViewModelData Model => (SrBridgeLoadSpecificationViewModelData)_handler.Model;

        private static (int, byte) Values(SrBridgeLoadSpecificationViewModelData m) => (m.PowerLimit.Value, m.MinimumLampDetectionDimLevel.Value);

        [Fact]
        public void TakesThePowerLimitMaximumFromTheDeviceWhereItHasOne()
        {
            _plugin.InitializeViewModel(new DeviceProperties(), Model);
            Model.PowerLimit.Value = 2500;

            Assert.Equal(2000, Model.PowerLimit.Value);
        }

        [Fact]
        public void ReadsThePowerLimitAndTheDimLevel()
        {
            new byte[] { 0x03, 0xE8, 0, 0, 0, 7 }.CopyTo(Gear.MemoryBanks[Bank], 4);

            var read = (SrBridgeLoadSpecificationViewModelData)Read(_handler);

            Assert.Equal((1000, (byte)7), Values(read));
        }

        [Fact]
        public void WritesThePowerLimitAndTheDimLevelAndReadsThemBackEqual()
        {
            Model.PowerLimit.Value = 1234;
            Model.MinimumLampDetectionDimLevel.Value = 5;

            Write(_handler);
            var read = (SrBridgeLoadSpecificationViewModelData)Read(_handler);

            Assert.Equal(Values(Model), Values(read));
            Assert.Equal(0xFF, Gear.MemoryBanks[Bank][2]);
        }

        [Fact]
        public void SavesAndLoadsTheValuesAndMarksALoadedPowerLimitAboveTheMaximum()
        {
            var file = (IFileDataHandler)_handler;
            Model.PowerLimit.Value = 1500;
            Model.MinimumLampDetectionDimLevel.Value = 9;

            var saved = file.GetFeatureData(true);
            var loaded = (SrBridgeLoadSpecificationViewModelData)file.SetFeatureData(saved, true, true);
            saved.ItemData[FeatureSet.SrBridgeLoadSpecification.PowerLimit].FeatureData.Rows[0][0] = 3000;
            var tooHigh = (SrBridgeLoadSpecificationViewModelData)file.SetFeatureData(saved, true, true);

            Assert.Equal((1500, (byte)9), Values(loaded));
            Assert.True(loaded.IsValid);
            Assert.False(tooHigh.PowerLimit.IsValid);
        }
    }
}
