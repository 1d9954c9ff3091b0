using System.Collections.Generic;
using FeatureCodedMains;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureCodedMains.FeatureCodedMains;

namespace Tests.FeatureCodedMains
{
    /// <summary>
    /// The bank, addresses and the scene limit of coded mains are hidden constants, which read as
    /// their indexes: the enabled flag sits in bank 21 at address 5, and scene 0 may not exceed 19
    /// unless it is 20.
    /// </summary>
    [Collection("CommunicationManager")]
    public class CodedMainsTests : FeatureBusTest
    {
        private const ushort Bank = 21;

        private readonly Plugin _plugin = new Plugin();
        private readonly FeatureDataHandlerBase _handler;

        public CodedMainsTests()
        {
            Gear.MemoryBanks[Bank] = new byte[32];
            _handler = Handler(_plugin, "DefaultCredentials");
            _handler.Model.HasEnabled = true;
        }

        private CodedMainsViewModelData Model => (CodedMainsViewModelData)_handler.Model;

        private bool ReadEnabled()
        {
            _handler.TempModel = (FeatureViewModel)Model.Clone();
            Run(_handler, _handler.ReadEnabled);
            return _handler.TempModel.FeatureEnabled;
        }

        [Fact]
        public void ReadsTheEnabledFlag()
        {
            Gear.MemoryBanks[Bank][5] = 0x01;
            Model.FeatureEnabled = false;

            Assert.True(ReadEnabled());
        }

        [Fact]
        public void WritesTheEnabledFlagIntoTheUnlockedBankAndReadsItBack()
        {
            Model.FeatureEnabled = false;
            Run(_handler, _handler.WriteEnabled);
            var disabled = (Gear.MemoryBanks[Bank][5], ReadEnabled());
            Model.FeatureEnabled = true;
            Run(_handler, _handler.WriteEnabled);

            Assert.Equal((0, false), disabled);
            Assert.Equal((0x01, 0xFF), (Gear.MemoryBanks[Bank][5], Gear.MemoryBanks[Bank][2]));
            Assert.True(ReadEnabled());
        }

        [Fact]
        public void SavesAndLoadsEnabledFlagAndValuesAndRefusesDataMissingAScene()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            Model.FeatureEnabled = false;
            Model.Override.Value = false;
            Model.FadeTime.Value = 12;
            Model.Scene0.Value = 15;
            Model.Scene12.Value = 80;
            Model.Validate();

            var saved = file.GetFeatureData(true);
            var loaded = (CodedMainsViewModelData)file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.CodedMains.Scene12);

            Assert.True(loaded.EqualsViewModelFromDevice(Model, true, true));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }

        [Theory]
        [InlineData(19, true, 19)]
        [InlineData(20, true, 20)]
        [InlineData(25, false, 19)]
        public void LimitsSceneZeroAndRepairsItToTheLimit(byte scene0, bool valid, byte repaired)
        {
            var model = (CodedMainsViewModelData)_plugin.GetViewModel(1);
            model.UnsubscribeEvents();
            model.Scene0.Value = scene0;

            model.Validate();
            var validBefore = model.IsValid;
            model.ValidateAndCorrect();

            Assert.Equal((valid, repaired, true), (validBefore, model.Scene0.Value, model.IsValid));
        }
    }
}
