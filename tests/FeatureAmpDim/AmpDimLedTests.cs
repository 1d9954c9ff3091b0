using System;
using FeatureAmpDim;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using Tests.Features;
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
            var handler = Handler(_plugin, "cw31120");
            var model = AmpDimTests.With(handler.Model, 3000, 1500, 80, 20);

            Run(handler, handler.WriteConfiguration);
            Assert.Equal(new byte[] { 0x0B, 0xB8, 204, 0x05, 0xDC, 51 }, new ArraySegment<byte>(Gear.MemoryBanks[0xCB72], 3, 6));

            Assert.Equal(AmpDimTests.Values(model), AmpDimTests.Values(Read(handler)));
        }

        [Fact]
        public void SavesAndLoadsTheValues()
        {
            var model = AmpDimTests.With(_plugin.GetViewModel(1), 3000, 1500, 80, 20, openLimits: true);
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
