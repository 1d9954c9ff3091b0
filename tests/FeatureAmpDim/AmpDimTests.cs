using System;
using System.Linq;
using FeatureAmpDim;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using AmpDimPlugin = FeatureAmpDim.FeatureAmpDim;

namespace Tests.FeatureAmpDim
{
    /// <summary>
    /// Amplitude dimming. The script ids and the limits are hidden; their stand-in gives back the
    /// member's name with the number ("cw31090"), or the number. The two banks' numbers are not in
    /// the tree: here the settings are in bank 1 and the command entries in bank 2.
    /// </summary>
    [Collection("CommunicationManager")]
    public class AmpDimTests : FeatureBusTest
    {
        private const string Plain = "cw31090";
        private const string Extended = "cw31105";
        private readonly IFeaturePlugin _plugin = new AmpDimPlugin();

        /// <summary>
        /// The model with the given values; with open limits too when it has to be valid, since the
        /// hidden limits cross.
        /// </summary>
        internal static AmpDimViewModelData With(FeatureViewModel viewModel, int startVoltage, int stopVoltage, int startLevel, int stopLevel, bool openLimits = false)
        {
            var model = (AmpDimViewModelData)viewModel;
            model.UnsubscribeEvents();
            model.HasEnabled = true;
            model.FeatureEnabled = true;
            var values = model.Values;
            foreach (var parameter in new[] { values.StartVoltage, values.StopVoltage, values.StartLevel, values.StopLevel }.Where(p => openLimits))
                (parameter.Min, parameter.Max) = (0, 10000);
            (values.StartVoltage.Value, values.StopVoltage.Value, values.StartLevel.Value, values.StopLevel.Value) = (startVoltage, stopVoltage, startLevel, stopLevel);
            model.Validate();
            return model;
        }

        internal static (int, int, int, int) Values(FeatureViewModel model)
        {
            var values = ((AmpDimViewModelData)model).Values;
            return (values.StartVoltage.Value, values.StopVoltage.Value, values.StartLevel.Value, values.StopLevel.Value);
        }

        [Fact]
        public void ReadsTheEnableFlagAndTheValuesFromTheSettings()
        {
            Gear.MemoryBanks[1] = new byte[0x1B];
            new byte[] { 0x0B, 0xB8, 0x05, 0xDC, 0x1F, 0x40, 0x07, 0xD0 }.CopyTo(Gear.MemoryBanks[1], 4);
            Gear.MemoryBanks[1][0x1A] = 1;
            var handler = Handler(_plugin, Extended);
            With(handler.Model, 0, 0, 0, 0).FeatureEnabled = false;

            var read = Read(handler);

            Assert.True(read.FeatureEnabled);
            Assert.Equal((3000, 1500, 80, 20), Values(read));
        }

        [Fact]
        public void WritesTheSettingsDirectlyAndReadsThemBackEqual()
        {
            Gear.MemoryBanks[1] = new byte[0x1B];
            var handler = Handler(_plugin, Extended);
            var model = With(handler.Model, 3000, 1500, 80, 20);

            Write(handler);
            var read = Read(handler);

            Assert.True(read.FeatureEnabled);
            Assert.Equal(Values(model), Values(read));
        }

        [Fact]
        public void WritesTheValuesAndTheEnableFlagAsCommandEntries()
        {
            Gear.MemoryBanks[2] = new byte[14];
            var handler = Handler(_plugin, Plain);
            With(handler.Model, 3000, 1500, 80, 20);

            Run(handler, handler.WriteConfiguration);
            var values = new byte[] { 0x07, 0xD0, 0x1F, 0x40, 0x05, 0xDC, 0x0B, 0xB8 };
            Assert.Equal(values.Concat(new byte[] { 4, Calculation.CalculateCheckSum(values, new byte[] { 4 }) }), Gear.MemoryBanks[2].Skip(4));

            Run(handler, handler.WriteEnabled);
            Assert.Equal(new byte[] { 1, 7, 2, Calculation.CalculateCheckSum(new byte[] { 1, 7 }, new byte[] { 2 }) }, Gear.MemoryBanks[2].Skip(10));
        }

        [Fact]
        public void RefusesADarkestVoltageOutsideItsRange()
        {
            var handler = Handler(_plugin, Plain);
            With(handler.Model, 3000, 500, 80, 20);

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
        }

        [Fact]
        public void SavesAndLoadsTheEnableFlagAndTheValues()
        {
            var model = With(_plugin.GetViewModel(1), 3000, 1500, 80, 20, openLimits: true);
            var file = (IFileDataHandler)_plugin.GetDataHandler(model);

            var loaded = file.SetFeatureData(file.GetFeatureData(true), true, true);

            Assert.True(loaded.FeatureEnabled);
            Assert.Equal(Values(model), Values(loaded));
        }

        [Fact]
        public void MarksVoltagesTooCloseAndLevelsInWrongOrderAndCorrectsThem()
        {
            var model = With(_plugin.GetViewModel(1), 3000, 2800, 40, 60, openLimits: true);
            model.MinvaluesDistance = 500;

            model.Validate();
            Assert.Equal(ParameterStatus.Invalid, model.Values.StartVoltage.Status);
            Assert.Equal(ParameterStatus.Invalid, model.Values.StopLevel.Status);
            Assert.False(string.IsNullOrEmpty(model.Values.StopVoltage.StatusMessage));

            model.ValidateAndCorrect();
            Assert.Equal((3000, 2500, 40, 40), Values(model));
        }
    }
}
