using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts.ScriptsV1;
using FeatureLumiStep;
using NetworkLayout;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureLumiStep.FeatureLumiStep;

namespace Tests.FeatureLumiStep
{
    /// <summary>
    /// Banks, lengths, the accepted scene hours and the level limit of LumiStep are hidden constants,
    /// which read as their indexes: reads ask for no bytes and every schedule is refused, so only the
    /// enabled flag reaches the device here, as a command entry in bank 13 (two data bytes, the
    /// command and the checksum from address 10).
    /// </summary>
    [Collection("CommunicationManager")]
    public class LumiStepTests : FeatureBusTest
    {
        private const ushort CommandBank = 13;

        private readonly Plugin _plugin = new Plugin();
        private readonly FeatureDataHandlerBase _handler;

        public LumiStepTests()
        {
            Gear.MemoryBanks[CommandBank] = new byte[16];
            _handler = Handler(_plugin, ScriptManager.OperationsV1);
            _handler.Model.HasEnabled = true;
        }

        private LumiStepViewModelData Model => (LumiStepViewModelData)_handler.Model;

        [Fact]
        public void WritesTheEnabledFlagAsACommandEntry()
        {
            Model.FeatureEnabled = true;

            Run(_handler, _handler.WriteEnabled);

            Assert.Equal(new byte[] { 12, 0, 0, 244 }, Gear.MemoryBanks[CommandBank].Skip(10).Take(4));
        }

        [Fact]
        public void TakesTheDevicesMinimumDimLevel()
        {
            var model = (LumiStepViewModelData)_plugin.GetViewModel(1);

            _plugin.InitializeViewModel(new DeviceProperties { MinimumDimLevel = 20 }, model, new DeviceNode(ProtocolType.Dali));

            Assert.Equal(20, model.DimLevel.Min);
        }

        [Theory]
        [InlineData(16, true)]
        [InlineData(6, true)]
        [InlineData(10, false)]
        public void AcceptsOnlyTheOfferedDimPeriods(int period, bool valid)
        {
            Model.UnsubscribeEvents();
            Model.DimPeriod.Value = period;
            Model.DimLevel.Value = 40;

            Model.Validate();

            Assert.Equal(valid, Model.IsValid);
        }

        [Fact]
        public void SavesAndLoadsEnabledFlagPeriodAndLevelAndRefusesDataMissingAnItem()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            Model.FeatureEnabled = false;
            Model.DimPeriod.Value = 6;
            Model.DimLevel.Value = 40;
            Model.Validate();

            var saved = file.GetFeatureData(true);
            var loaded = file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.LumiStep.DimLevel);

            Assert.True(loaded.EqualsViewModelFromDevice(Model, true, true));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }

        [Fact]
        public void LoadsDataSavedFromAModelWithoutTheEnabledFlag()
        {
            var file = (IFileDataHandler)_handler;
            Model.HasEnabled = false;
            Model.DimPeriod.Value = 6;
            Model.DimLevel.Value = 40;
            Model.Validate();

            var loaded = file.SetFeatureData(file.GetFeatureData(true), true, true);

            Assert.True(loaded.EqualsViewModelFromDevice(Model, false, true));
        }
    }
}
