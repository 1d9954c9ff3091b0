using System;
using System.Collections.Generic;
using DeviceLayerInterface;
using FeatureCct;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using CctMode = DeviceLayerInterface.CctMode;
using Plugin = FeatureCct.FeatureCct;

namespace Tests.FeatureCct
{
    [Collection("CommunicationManager")]
    public class CctTests : FeatureBusTest
    {
        private const ushort Bank = 0xC104;
        private const string ScriptId = "FeatureCct";

        private readonly Plugin _plugin = new Plugin();

        public CctTests()
        {
            Gear.MemoryBanks[Bank] = new byte[8];
        }

        private static CctViewModelData Data(FeatureViewModel model) => (CctViewModelData)model;

        [Fact]
        public void ReadsTheChosenTemperatureFromTheDriver()
        {
            Gear.MemoryBanks[Bank][4] = 7;

            Assert.Equal(7, Data(Read(Handler(_plugin, ScriptId))).CctValue.Value);
        }

        [Fact]
        public void WritesTheTemperatureAndReadsItBackEqual()
        {
            var handler = Handler(_plugin, ScriptId);
            Data(handler.Model).CctValue.Value = 12;

            Write(handler);
            var read = Read(handler);

            Assert.Equal((12, 0xFF), (Gear.MemoryBanks[Bank][4], Gear.MemoryBanks[Bank][2]));
            Assert.True(read.EqualsViewModelFromDevice(handler.Model, true, true));
        }

        [Fact]
        public void SavesAndLoadsTheTemperatureAndRefusesDataWithoutIt()
        {
            var handler = Handler(_plugin, ScriptId);
            var file = (IFileDataHandler)handler;
            Data(handler.Model).CctValue.Value = 9;
            handler.Model.Validate();

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, true, true));
            saved.ItemData.Remove(FeatureSet.Cct.Values);

            Assert.Equal(9, loaded.CctValue.Value);
            Assert.Null(file.SetFeatureData(saved, true, true));
        }

        [Fact]
        public void InNormalModeTakesTheDevicesTemperaturesUpToItsCount()
        {
            var normal = Data(_plugin.GetViewModel(1));
            var custom = Data(_plugin.GetViewModel(1));

            _plugin.InitializeViewModel(new DeviceProperties { CctMode = CctMode.Normal, CctTotalList = 3, CctValue1 = 2700, CctValue3 = 4000, CctValue4 = 6500 }, normal);
            _plugin.InitializeViewModel(new DeviceProperties { CctMode = CctMode.Custom, CctTotalList = 3, CctValue1 = 2700 }, custom);

            Assert.Equal(new List<int> { 2700, 4000 }, normal.CctList);
            Assert.Equal(global::FeatureCct.CctMode.Custom, custom.CctModeValue);
            Assert.Empty(custom.CctList);
            Assert.Throws<ArgumentException>(() => _plugin.InitializeViewModel(null, null));
        }

        [Fact]
        public void RefusesToWriteATemperatureIndexAbove15()
        {
            var handler = Handler(_plugin, ScriptId);
            handler.Model.UnsubscribeEvents();
            Data(handler.Model).CctValue.Value = 16;

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
        }
    }
}
