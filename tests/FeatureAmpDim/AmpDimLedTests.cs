using System;
using FeatureAmpDim;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using Tests.FeatureGenerics;
using Xunit;

namespace Tests.FeatureAmpDim
{
    /// <summary>
    /// Amplitude dimming of LED drivers: six bytes from 3 of memory bank 0xCB72, voltages in two
    /// bytes and levels scaled to 255. The script id is hidden ("cw31120" from its stand-in).
    /// </summary>
    [Collection("CommunicationManager")]
    public class AmpDimLedTests : FeatureBusTest
    {
        private readonly IFeaturePlugin _plugin = new FeatureAmpDimLed();

        [Fact]
        public void WritesTheValuesScaledAndReadsThemBackEqual()
        {
            Gear.MemoryBanks[0xCB72] = new byte[9];
            var model = AmpDimTests.Model(_plugin, 3000, 1500, 80, 20);
            var handler = Join(_plugin, "cw31120", model);

            Assert.True(Run(handler.WriteConfiguration));
            Assert.Equal(new byte[] { 0x0B, 0xB8, 204, 0x05, 0xDC, 51 }, new ArraySegment<byte>(Gear.MemoryBanks[0xCB72], 3, 6));
            Assert.True(Run(handler.ReadConfiguration));

            Assert.Equal(AmpDimTests.Values(model), AmpDimTests.Values(handler.TempModel));
        }

        [Fact]
        public void SavesAndLoadsTheValues()
        {
            var model = AmpDimTests.Model(_plugin, 3000, 1500, 80, 20, openLimits: true);
            var file = (IFileDataHandler)_plugin.GetDataHandler(model);

            Assert.Equal(AmpDimTests.Values(model), AmpDimTests.Values(file.SetFeatureData(file.GetFeatureData(true), true, true)));
        }

        [Fact]
        public void TakesItsOwnLimitsWithoutEnableAndRefusesAnotherModel()
        {
            var model = (AmpDimViewModelData)_plugin.GetViewModel(1);
            model.HasEnabled = true;

            _plugin.InitializeViewModel(null, model);

            Assert.False(model.HasEnabled);
            Assert.Equal(30, model.MinvaluesDistance);
            Assert.Throws<InvalidCastException>(() => _plugin.InitializeViewModel(null, new global::FeatureClo.CloHidViewModel("CLOH", "CLO")));
        }
    }
}
