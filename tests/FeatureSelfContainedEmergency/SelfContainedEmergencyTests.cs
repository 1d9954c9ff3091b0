using System;
using System.Collections.Generic;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureSelfContainedEmergency;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureSelfContainedEmergency.FeatureSelfContainedEmergency;

namespace Tests.FeatureSelfContainedEmergency
{
    /// <summary>
    /// Script id, bank, addresses, limits and option keys are hidden; their placeholders give each
    /// its index: script "cq9045", bank 7, the six values from address 5, the capacity written at 9
    /// and the type at 12, each as the second of two bytes. The read takes its byte positions from
    /// the same table, so it needs the real values.
    /// </summary>
    [Collection("CommunicationManager")]
    public class SelfContainedEmergencyTests : FeatureBusTest
    {
        private const ushort Bank = 7;

        private readonly Plugin _plugin = new Plugin();
        private readonly FeatureDataHandlerBase _handler;

        public SelfContainedEmergencyTests()
        {
            Gear.MemoryBanks[Bank] = new byte[16];
            _handler = Handler(_plugin, "cq9045");
        }

        private SelfContainedEmergencyViewModelData Model => (SelfContainedEmergencyViewModelData)_handler.Model;

        private static byte[] Values(SelfContainedEmergencyViewModelData m) => new[] { m.EmOutputPowerPct.Value, m.EmRegion.Value,
            m.EmDurationTestAcceptTime.Value, m.EmSelfTestMode.Value, m.EmFunctionTestInterval.Value, m.EmDurationTestInterval.Value,
            m.EmBatteryType.Value, m.EmBatteryCapacity.Value };

        [Fact]
        public void TakesTheDevicesBatteryTypeIntoTheModel()
        {
            _plugin.InitializeViewModel(new DeviceProperties { SelfContainedEmergencyBatteryType = 3, SelfContainedEmergencyBatteryTypeConfigurable = true }, Model);

            Assert.Equal((3, 3, true), (Model.BatteryTypeProperty, Model.EmBatteryType.Value, Model.BatteryTypeConfigurableProperty));
            Assert.Throws<ArgumentException>(() => _plugin.InitializeViewModel(new DeviceProperties(), null));
        }

        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void WritesTheValuesAndTheCapacityOnlyByManualSelectionAndTheTypeOnlyWhereConfigurable(bool manual, bool configurable)
        {
            Model.EmOutputPowerPct.Value = 15;
            Model.EmDurationTestAcceptTime.Value = 12;
            Model.EmFunctionTestInterval.Value = 9;
            Model.EmDurationTestInterval.Value = 20;
            Model.EmBatteryType.Value = 3;
            Model.EnableManualSelection = manual;
            Model.BatteryTypeConfigurableProperty = configurable;

            Write(_handler);

            var bank = Gear.MemoryBanks[Bank];
            Assert.Equal(new byte[] { 15, 1, 12, 1 }, new[] { bank[5], bank[6], bank[7], bank[8] });
            Assert.Equal(manual ? new byte[] { 0, Model.EmBatteryCapacity.Value } : new byte[] { 9, 20 }, new[] { bank[9], bank[10] });
            Assert.Equal(configurable ? 3 : 0, bank[13]);
        }

        [Theory]
        [InlineData(1, 1, 12, 9, 15)]
        [InlineData(2, 2, 90, 28, 24)]
        public void FixesTheAcceptTimeInAustraliaAndTheIntervalsInSelfTestModeTwo(byte region, byte mode, byte acceptTime, byte functionInterval, byte durationInterval)
        {
            Model.EmDurationTestAcceptTime.Value = 12;
            Model.EmFunctionTestInterval.Value = 9;
            Model.EmDurationTestInterval.Value = 15;

            Model.EmRegion.Value = region;
            Model.EmSelfTestMode.Value = mode;

            Assert.Equal(new[] { acceptTime, functionInterval, durationInterval },
                new[] { Model.EmDurationTestAcceptTime.Value, Model.EmFunctionTestInterval.Value, Model.EmDurationTestInterval.Value });
        }

        [Fact]
        public void SavesAndLoadsTheValuesWithOptionsByTheirNamesAndRefusesDataWithoutThem()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            Model.EmRegion.Value = 2;
            Model.EmSelfTestMode.Value = 2;
            Model.EmBatteryType.Value = 3;
            var values = Values(Model);

            var saved = file.GetFeatureData(true);
            Model.EmRegion.Value = 1;
            Model.EmBatteryType.Value = 2;
            var loaded = (SelfContainedEmergencyViewModelData)file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.SelfContainedEmergency.Values);

            Assert.Equal(values, Values(loaded));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }
    }
}
