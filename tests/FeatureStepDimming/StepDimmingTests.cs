using System;
using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureStepDimming;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureStepDimming.FeatureStepDimming;

namespace Tests.FeatureStepDimming
{
    /// <summary>
    /// The limits and defaults are hidden constants, which read as their indexes: the mode runs from
    /// 0 to 1, the dim levels from 1 to 7. The script id is hidden too.
    /// </summary>
    [Collection("CommunicationManager")]
    public class StepDimmingTests : FeatureBusTest
    {
        private const ushort TuningBank = 0x00C0;

        private readonly Plugin _plugin = new Plugin();
        private readonly FeatureDataHandlerBase _handler;

        public StepDimmingTests()
        {
            // Enabled flag at 3, then mode, bi-level, tri-level line 1, three unused bytes, line 2.
            Gear.MemoryBanks[TuningBank] = new byte[] { 10, 0, 0, 1, 1, 5, 6, 0, 0, 0, 7 };
            _handler = Handler(_plugin, "GetString39278");
        }

        private StepDimmingViewModelData Model => (StepDimmingViewModelData)_handler.Model;

        [Fact]
        public void ReadsEnabledFlagModeAndDimLevelsFromTheTuningBank()
        {
            var read = (StepDimmingViewModelData)Read(_handler);

            Assert.Equal((true, 1, 5, 6, 7), (read.FeatureEnabled, (int)read.Mode.Value, (int)read.BiLevelActiveDimLevel.Value,
                (int)read.TriLevelLine1ActiveDimLevel.Value, (int)read.TriLevelLine2ActiveDimLevel.Value));
        }

        [Fact]
        public void WritesTheSettingsAndReadsThemBackEqual()
        {
            Model.FeatureEnabled = false;
            Model.Mode.Value = 0;
            Model.BiLevelActiveDimLevel.Value = 2;
            Model.TriLevelLine1ActiveDimLevel.Value = 3;
            Model.TriLevelLine2ActiveDimLevel.Value = 4;

            Write(_handler);
            var read = Read(_handler);

            Assert.Equal(new byte[] { 0, 0, 2, 3, 0, 0, 0, 4 }, Gear.MemoryBanks[TuningBank].Skip(3));
            Assert.True(read.EqualsViewModelFromDevice(Model, true, true));
        }

        [Fact]
        public void SavesAndLoadsTheSettingsAndRefusesDataMissingAnItem()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            Model.FeatureEnabled = false;
            Model.Mode.Value = 1;
            Model.BiLevelActiveDimLevel.Value = 3;
            Model.TriLevelLine1ActiveDimLevel.Value = 4;
            Model.TriLevelLine2ActiveDimLevel.Value = 5;
            Model.Validate();

            var saved = file.GetFeatureData(true);
            var loaded = file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.StepDimming.TriLevelLine2ActiveDimLevel);

            Assert.True(loaded.EqualsViewModelFromDevice(Model, true, true));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }

        [Fact]
        public void TakesTheDevicesDimLevelLimitsAndEnabledSupport()
        {
            var model = (StepDimmingViewModelData)_plugin.GetViewModel(1);

            _plugin.InitializeViewModel(new DeviceProperties { BiMinDimLevel = 2, BiMaxDimLevel = 6, TriLine2MaxDimLevel = 5, StepDimmingHasEnabled = false }, model);

            Assert.Equal((2, 6, 1, 5, false), ((int)model.BiLevelActiveDimLevel.Min, (int)model.BiLevelActiveDimLevel.Max,
                (int)model.TriLevelLine2ActiveDimLevel.Min, (int)model.TriLevelLine2ActiveDimLevel.Max, model.HasEnabled));
            Assert.Throws<InvalidCastException>(() => _plugin.InitializeViewModel(new DeviceProperties(), new global::FeatureMinDimLevel.MinDimLevelViewModel("id", "name")));
        }
    }
}
