using System;
using DeviceLayerInterface;
using FeatureAlo;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using Tests.Features;
using Xunit;
using AloPlugin = FeatureAlo.FeatureAlo;

namespace Tests.FeatureAlo
{
    /// <summary>
    /// ALO keeps its level and enable flag in a two-byte status block. The bank, address and
    /// positions are hidden; their stand-in gives back the number asked for: bank 5 from address
    /// 4, the level first.
    /// </summary>
    [Collection("CommunicationManager")]
    public class AloTests : FeatureBusTest
    {
        private readonly IFeaturePlugin _plugin = new AloPlugin();

        private AloViewModelData Model(bool enabled = false, int level = 3)
        {
            return With((AloViewModelData)_plugin.GetViewModel(1), enabled, level);
        }

        private static AloViewModelData With(AloViewModelData model, bool enabled, int level)
        {
            model.HasEnabled = true;
            model.FeatureEnabled = enabled;
            model.AloValue.Value = level;
            return model;
        }

        [Fact]
        public void ReadsTheEnableFlagAndTheLevel()
        {
            Gear.MemoryBanks[5] = new byte[] { 0, 0, 0, 0, 2, 1 };
            var handler = Handler(_plugin, "FeatureAloFY20Vidrio");
            handler.Model.HasEnabled = true;

            var read = (AloViewModelData)Read(handler);
            Assert.True(read.FeatureEnabled);
            Assert.Equal(2, read.AloValue.Value);
        }

        [Theory]
        [InlineData("FeatureAloFY20Vidrio", 0)]
        [InlineData("FeatureAloFY20PlateauFont", 0xFF)]
        public void WritesBothInOneBlockAndReadsThemBackEqual(string scriptId, byte lockByte)
        {
            Gear.MemoryBanks[5] = new byte[6];
            var handler = Handler(_plugin, scriptId);
            var model = With((AloViewModelData)handler.Model, true, 1);

            Run(handler, handler.WriteConfiguration);
            Assert.Equal(new byte[] { 0, 0, lockByte, 0, 1, 1 }, Gear.MemoryBanks[5]);

            Assert.True(model.EqualsViewModelFromDevice(Read(handler), true, true));
        }

        [Fact]
        public void RefusesALevelAboveThree()
        {
            Gear.MemoryBanks[5] = new byte[6];
            var handler = Handler(_plugin, "FeatureAloFY20Vidrio");
            With((AloViewModelData)handler.Model, true, 4);

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
            Assert.Equal(new byte[6], Gear.MemoryBanks[5]);
        }

        [Fact]
        public void SavesAndLoadsEnableAndLevel()
        {
            var model = Model(true, 2);
            var file = (IFileDataHandler)_plugin.GetDataHandler(model);

            var loaded = file.SetFeatureData(file.GetFeatureData(true), true, true);

            Assert.True(model.EqualsViewModelFromDevice(loaded, true, true));
            Assert.True(loaded.FeatureEnabled);
        }

        [Fact]
        public void TakesTheLevelLimitsFromTheDeviceAndRefusesAnotherModel()
        {
            var model = Model();

            _plugin.InitializeViewModel(new DeviceProperties { AloValueMin = 1, AloValueMax = 2 }, model);

            Assert.Equal((1, 2), (model.AloValue.Min, model.AloValue.Max));
            Assert.Throws<InvalidCastException>(() => _plugin.InitializeViewModel(new DeviceProperties(), new global::FeatureClo.CloHidViewModel("CLOH", "CLO")));
            Assert.Throws<ArgumentException>(() => _plugin.InitializeViewModel(new DeviceProperties(), null));
        }
    }
}
