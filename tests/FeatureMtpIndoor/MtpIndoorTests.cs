using System;
using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureMtpIndoor;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureMtpIndoor.FeatureMtpIndoor;

namespace Tests.FeatureMtpIndoor
{
    /// <summary>
    /// The dim range and dim level are read and written at hidden bank addresses and sizes, so only
    /// the enabled flag is taken over the bus; the NTC configuration bank holds it at address 3.
    /// </summary>
    [Collection("CommunicationManager")]
    public class MtpIndoorTests : FeatureBusTest
    {
        private const ushort ConfigBank = 0x6420;
        private const int Beta = 3900;
        private const int Resistance = 10000;

        private readonly Plugin _plugin = new Plugin();
        private readonly FeatureDataHandlerBase _handler;

        public MtpIndoorTests()
        {
            Gear.MemoryBanks[ConfigBank] = new byte[16];
            _handler = Handler(_plugin, "ScriptId_Write_MtpIndoor_SW_notes", 4);
            _plugin.InitializeViewModel(new DeviceProperties { Ntc1Selectable = true, HasLedLightEngines = false }, _handler.Model);
        }

        private MTPIndoorViewModelData Model => (MTPIndoorViewModelData)_handler.Model;

        private IFileDataHandler File => (IFileDataHandler)_handler;

        /// <summary>
        /// A user-defined NTC and the dim start, stop and switch-off at the given temperatures.
        /// </summary>
        private static void SetSchedule(MTPIndoorViewModelData model, int start, int stop, int off)
        {
            model.SelectedResistanceIndex.Value = 0;
            model.BetaValue.Value = Beta;
            model.ResistanceValue.Value = Resistance;
            model.Schedule.RStartDim.Value = Calculation.TemperatureToResistance(start, Beta, Resistance);
            model.Schedule.RStopDim.Value = Calculation.TemperatureToResistance(stop, Beta, Resistance);
            model.Schedule.RTurnOff.Value = Calculation.TemperatureToResistance(off, Beta, Resistance);
            model.Schedule.DimLevel.Value = 40;
            model.Validate();
        }

        private static int[] Temperatures(MTPIndoorViewModelData model)
        {
            return new[] { model.Schedule.RStartDim, model.Schedule.RStopDim, model.Schedule.RTurnOff }
                .Select(r => (int)Math.Round(Calculation.ResistanceToTemperatureDouble(r.Value, Beta, Resistance))).ToArray();
        }

        [Fact]
        public void ReadsTheEnabledFlagFromTheConfigurationBank()
        {
            Gear.MemoryBanks[ConfigBank][3] = 1;
            _handler.TempModel = (FeatureViewModel)Model.Clone();

            Run(_handler, _handler.ReadEnabled);

            Assert.True(_handler.TempModel.FeatureEnabled);
        }

        [Fact]
        public void WritesTheEnabledFlagIntoTheUnlockedBankAndReadsItBack()
        {
            Model.FeatureEnabled = true;

            Run(_handler, _handler.WriteEnabled);
            _handler.TempModel = (FeatureViewModel)Model.Clone();
            _handler.TempModel.FeatureEnabled = false;
            Run(_handler, _handler.ReadEnabled);

            Assert.Equal(new byte[] { 0xFF, 1 }, Gear.MemoryBanks[ConfigBank].Skip(2).Take(2));
            Assert.True(_handler.TempModel.FeatureEnabled);
        }

        [Fact]
        public void SavesAndLoadsTheScheduleAndRefusesAnUnknownVersion()
        {
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            SetSchedule(Model, 80, 95, 110);
            Model.FeatureEnabled = false;

            var saved = File.GetFeatureData(true);
            SetSchedule(Model, 60, 75, 90);
            var loaded = (MTPIndoorViewModelData)File.SetFeatureData(saved, true, true);
            saved.FeatureVersion = 5;

            Assert.Equal(new[] { 80, 95, 110 }, Temperatures(loaded));
            Assert.Equal((40, 3900, 10000, false), (loaded.Schedule.DimLevel.Value, loaded.BetaValue.Value, loaded.ResistanceValue.Value, loaded.FeatureEnabled));
            Assert.Null(File.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }

        [Fact]
        public void LoadsDataOfVersionTwoAsEnabled()
        {
            SetSchedule(Model, 80, 95, 110);
            var saved = File.GetFeatureData(true);
            saved.FeatureVersion = 2;
            saved.ItemData[FeatureSet.MtpIndoor.Values].FeatureData.Columns.Remove("FeatureEnabled");

            var loaded = (MTPIndoorViewModelData)File.SetFeatureData(saved, true, true);

            Assert.Equal(new[] { 80, 95, 110 }, Temperatures(loaded));
            Assert.True(loaded.FeatureEnabled);
            Assert.False(loaded.LightEnginesEnabled.Value);
        }

        [Fact]
        public void KeepsTheDefaultResistanceOfANewModel()
        {
            var model = (MTPIndoorViewModelData)((IFeaturePlugin)_plugin).GetViewModel(4);

            model.ValidateAndCorrect();

            Assert.Equal(MTPIndoorViewModelData.DefaultViewModelResistanceValue, model.ResistanceValue.Value);
        }

        [Fact]
        public void MarksAStartAfterTheStopWhenLoaded()
        {
            SetSchedule(Model, 80, 95, 110);
            var saved = File.GetFeatureData(true);
            saved.ItemData[FeatureSet.MtpIndoor.Values].FeatureData.Rows[0]["RStartDim"] = Calculation.TemperatureToResistance(100, Beta, Resistance);

            var loaded = (MTPIndoorViewModelData)File.SetFeatureData(saved, true, true);

            Assert.Equal((ParameterStatus.Error, ParameterStatus.Error), (loaded.Schedule.RStartDim.Status, loaded.Schedule.RStopDim.Status));
            Assert.False(loaded.IsValid);
        }

        [Theory]
        [InlineData(95, 80, 110, 70, 80, 110)]
        [InlineData(80, 85, 110, 75, 85, 110)]
        [InlineData(80, 95, 100, 80, 95, 105)]
        public void MovesTheScheduleApartByTheMinimumDistance(int start, int stop, int off, int newStart, int newStop, int newOff)
        {
            SetSchedule(Model, start, stop, off);

            Assert.Equal(new[] { newStart, newStop, newOff }, Temperatures(Model));
        }

        [Fact]
        public void AppliesTheDeviceLimits()
        {
            var model = (MTPIndoorViewModelData)((IFeaturePlugin)_plugin).GetViewModel(3);
            var properties = new DeviceProperties
            {
                Ntc1Selectable = true, Ntc2Selectable = false, Ntc3Selectable = true, ShutdownTemperatureMtpConfigurable = false,
                MinimumDimLevel = 10, DimStartStopDelta = 7, MtpEnabled = true, HasLedLightEngines = true
            };

            _plugin.InitializeViewModel(properties, model);

            Assert.Equal(new[] { MTPIndoorViewModelData.NtcOptions.Custom, MTPIndoorViewModelData.NtcOptions.Ntc1, MTPIndoorViewModelData.NtcOptions.Ntc3 },
                model.AvailableResistances.Select(r => r.Name).ToArray());
            Assert.Equal((false, 10, 7, true), (model.HasTurnOffPoint.Value, model.Schedule.DimLevel.Min, model.MinValueDistance.Value, model.FeatureEnabled));
            // With the LED light engines on, dim start and stop take the engines' fixed values.
            Assert.Equal((2263, 1757), (model.Schedule.RStartDim.Value, model.Schedule.RStopDim.Value));
            Assert.Throws<InvalidCastException>(() => _plugin.InitializeViewModel(properties, new global::FeatureComBox.FeatureComBox().GetViewModel(1)));
        }
    }
}
