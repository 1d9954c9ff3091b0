using System;
using DeviceLayerInterface;
using FeatureDriverTemperatureProtection;
using FeatureGenerics.DataHandler;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureDriverTemperatureProtection.FeatureDriverTemperatureProtection;

namespace Tests.FeatureDriverTemperatureProtection
{
    /// <summary>
    /// The layers' banks and places are hidden constants whose placeholders give each its own index
    /// (bank 6 or 10, enabled flag at 7 or 11); the temperature block's places do not fit the block
    /// the placeholders give, so its reads and writes cannot reach the driver and are not tested.
    /// </summary>
    [Collection("CommunicationManager")]
    public class DriverTemperatureProtectionTests : FeatureBusTest
    {
        private readonly Plugin _plugin = new Plugin();

        private DriverTemperatureProtectionViewModel Model(DeviceProperties properties, int version = 1)
        {
            var model = (DriverTemperatureProtectionViewModel)_plugin.GetViewModel(version);
            _plugin.InitializeViewModel(properties, model);
            return model;
        }

        [Theory]
        [InlineData("PRIMARY_SCRIPT_ID", 6, 7)]
        [InlineData("SECONDARY_SCRIPT_ID", 10, 11)]
        public void WritesTheEnabledFlagIntoItsLayersBankAndLocksItAgain(string scriptId, int bank, int address)
        {
            Gear.MemoryBanks[(ushort)bank] = new byte[16];
            var handler = Handler(_plugin, scriptId);
            handler.Model.HasEnabled = true;
            handler.Model.FeatureEnabled = true;

            Run(handler, handler.WriteEnabled);

            Assert.Equal((1, 0xFF), (Gear.MemoryBanks[(ushort)bank][address], Gear.MemoryBanks[(ushort)bank][2]));
        }

        [Fact]
        public void SavesAndLoadsTheTemperaturesAndRefusesAShutdownTheDeviceHides()
        {
            var model = Model(new DeviceProperties { HideEnable = false });
            model.FeatureEnabled = true;
            model.ShutDown.Value = 120;
            model.Validate();
            var saved = ((IFileDataHandler)_plugin.GetDataHandler(model)).GetFeatureData(true);
            var hidden = Model(new DeviceProperties { HideEnable = false, DtlHideShutdown = true });

            var loaded = (DriverTemperatureProtectionViewModelData)((IFileDataHandler)_plugin.GetDataHandler(Model(new DeviceProperties { HideEnable = false }))).SetFeatureData(saved, true, true);

            Assert.True(loaded.EqualsViewModelFromDevice(model, true, true));
            Assert.Equal((byte)120, loaded.ShutDown.Value);
            Assert.Null(((IFileDataHandler)_plugin.GetDataHandler(hidden)).SetFeatureData(saved, true, true));
        }

        [Fact]
        public void TakesTheDevicesLimitsAndFromVersion2StartsAtThem()
        {
            var properties = new DeviceProperties { MaxStartDim = 70, MaxStopDim = 110, MaxShutDown = 115, MinimumDimLevel = 30, DtlHideShutdown = false };

            var version1 = Model(properties);
            var version2 = Model(properties, 2);
            var hidden = Model(new DeviceProperties { DtlHideShutdown = true }, 2);

            Assert.Equal(new byte[] { 70, 110, 30 }, new[] { version1.StartDim.Max, version1.StopDim.Max, version1.DimLevel.Min });
            Assert.Equal(new byte[] { 40, 110, 115 }, new[] { version2.StartDim.Value, version2.StopDim.Value, version2.ShutDown.Value });
            Assert.Equal(255, hidden.ShutDown.Value);
            Assert.Throws<ArgumentException>(() => _plugin.InitializeViewModel(properties, null));
        }

        [Fact]
        public void KeepsStopDimTwoDegreesBelowShutdownAndStartDimADimDistanceBelowStopDim()
        {
            var model = Model(null);

            model.ShutDown.Value = 100;

            Assert.Equal(90, model.DimDistance);
            Assert.Equal(new byte[] { 98, 8 }, new[] { model.StopDim.Value, model.StartDim.Value });
        }

        [Fact]
        public void BringsAShutdownAboveTheDevicesMaximumDownToItAndStopDimBelowIt()
        {
            var model = Model(new DeviceProperties { MaxShutDown = 120 });

            model.ShutDown.Value = 130;

            Assert.Equal(new byte[] { 120, 118 }, new[] { model.ShutDown.Value, model.StopDim.Value });
        }
    }
}
