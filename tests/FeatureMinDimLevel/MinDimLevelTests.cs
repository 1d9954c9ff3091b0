using System;
using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureMinDimLevel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureMinDimLevel.FeatureMinDimLevel;

namespace Tests.FeatureMinDimLevel
{
    /// <summary>
    /// Banks, addresses and lengths of the minimum dim level are hidden constants, which read as their
    /// indexes: the command entries go to bank 9 (two data bytes, the command and the checksum from
    /// address 10), and the reads ask for no bytes, so they cannot run here.
    /// </summary>
    [Collection("CommunicationManager")]
    public class MinDimLevelTests : FeatureBusTest
    {
        private const ushort CommandBank = 9;

        private readonly Plugin _plugin = new Plugin();
        private readonly FeatureDataHandlerBase _handler;

        public MinDimLevelTests()
        {
            Gear.MemoryBanks[CommandBank] = new byte[16];
            _handler = Handler(_plugin, "MinDimLevelScript");
            _handler.Model.HasEnabled = true;
        }

        private MinDimLevelViewModelData Model => (MinDimLevelViewModelData)_handler.Model;

        private byte[] Entry => Gear.MemoryBanks[CommandBank].Skip(10).Take(4).ToArray();

        [Fact]
        public void WritesEnabledFlagAndScaledLevelAsCommandEntries()
        {
            Model.FeatureEnabled = true;
            Run(_handler, _handler.WriteEnabled);
            var enabled = Entry;
            Model.MinDimLevelValue.Value = 30;
            Run(_handler, _handler.WriteConfiguration);

            Assert.Equal(new byte[] { 8, 0, 0, 248 }, enabled);
            Assert.Equal(new byte[] { 0, 60, 10, 186 }, Entry);
        }

        [Fact]
        public void RefusesToWriteALevelAboveOneHundred()
        {
            Model.UnsubscribeEvents();
            Model.MinDimLevelValue.Value = 101;

            Assert.Throws<ArgumentException>(() => _handler.WriteConfiguration());
            Assert.Equal(new byte[4], Entry);
        }

        [Theory]
        [InlineData(15, true)]
        [InlineData(10, false)]
        public void RaisesTheLowerLimitToTheDevicesMinimum(int level, bool valid)
        {
            var model = (MinDimLevelViewModelData)_plugin.GetViewModel(1);
            _plugin.InitializeViewModel(new DeviceProperties { MinimumDimLevel = 12 }, model);
            model.UnsubscribeEvents();
            model.MinDimLevelValue.Value = level;

            model.Validate();

            Assert.Equal((12, true, valid), (model.MinDimLevelValue.Min, model.HadDeviceParameter, model.IsValid));
        }

        [Fact]
        public void SavesAndLoadsEnabledFlagAndLevelAndRefusesDataMissingAnItem()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            Model.FeatureEnabled = true;
            Model.MinDimLevelValue.Value = 35;
            Model.Validate();

            var saved = file.GetFeatureData(true);
            var loaded = file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.MinDimLevel.Enabled);

            Assert.True(loaded.EqualsViewModelFromDevice(Model, true, true));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }
    }
}
