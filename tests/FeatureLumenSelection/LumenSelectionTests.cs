using System.Collections.Generic;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureLumenSelection;
using Utility;
using Xunit;
using Plugin = FeatureLumenSelection.FeatureLumenSelection;

namespace Tests.FeatureLumenSelection
{
    /// <summary>
    /// The bank layout of lumen selection is hidden (its lengths read as their indexes, zero bytes for
    /// the correction flag), so the device jobs cannot run here; these tests cover the device's
    /// limits, the step rule and the feature data.
    /// </summary>
    public class LumenSelectionTests
    {
        private readonly Plugin _plugin = new Plugin();

        private LumenSelectionViewModelData Model(int level)
        {
            var model = (LumenSelectionViewModelData)_plugin.GetViewModel(1);
            _plugin.InitializeViewModel(new DeviceProperties { MinLumen = 100, MaxLumen = 1000, StepSize = 50 }, model);
            model.UnsubscribeEvents();
            model.LumenLevel.Value = level;
            return model;
        }

        [Theory]
        [InlineData(250, true, 250)]
        [InlineData(260, false, 250)]
        [InlineData(280, false, 300)]
        public void KeepsTheLevelOnASizedStepFromTheDevicesMinimum(int level, bool valid, int corrected)
        {
            var model = Model(level);

            model.Validate();
            var validBefore = model.IsValid;
            model.ValidateAndCorrect();

            Assert.Equal((100, 1000, 50), (model.LumenLevel.Min, model.LumenLevel.Max, model.StepSize));
            Assert.Equal((valid, corrected), (validBefore, model.LumenLevel.Value));
        }

        [Fact]
        public void SavesTheLevelScaledByTheOutputRatioLoadsItBackAndRefusesDataMissingAnItem()
        {
            var model = Model(500);
            // The ratio's limit is a hidden constant: the test gives it a percentage range.
            model.LuminaireOutputRatio.Max = 100;
            model.LuminaireOutputRatio.Value = 80;
            model.LumenCorrectionEnabled.Value = true;
            var file = (IFileDataHandler)_plugin.GetDataHandler(model);
            var errors = new List<string>();
            ((FeatureDataHandlerBase)file).ErrorMessage += (s, e) => errors.Add(e.Message);

            var saved = file.GetFeatureData(true);
            var loaded = (LumenSelectionViewModelData)file.SetFeatureData(saved, true, true);
            var savedLevel = saved.ItemData[FeatureSet.LumenSelection.LumenLevel].FeatureData.Rows[0][0];
            saved.ItemData.Remove(FeatureSet.LumenSelection.LuminaireOutputRatio);

            Assert.Equal(400, savedLevel);
            Assert.True(loaded.EqualsViewModelFromDevice(model, true, true));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }
    }
}
