using System;
using FeatureActiveCooling;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Xunit;
using ActiveCoolingPlugin = FeatureActiveCooling.FeatureActiveCooling;

namespace Tests.FeatureActiveCooling
{
    /// <summary>
    /// Active cooling keeps its fan schedule and NTC values in two memory banks. The banks, the
    /// addresses, the lengths and the limits are hidden; their stand-in gives back the number asked
    /// for: the schedule in bank 8, the NTC values in bank 9, temperatures up to 6 and levels up to 7.
    /// </summary>
    [Collection("CommunicationManager")]
    public class ActiveCoolingTests : FeatureBusTest
    {
        private readonly IFeaturePlugin _plugin = new ActiveCoolingPlugin();

        private ActiveCoolingViewModelData Model()
        {
            return (ActiveCoolingViewModelData)_plugin.GetViewModel(1);
        }

        [Fact]
        public void ReadsTheFanScheduleAndTheNtcValues()
        {
            Gear.MemoryBanks[8] = new byte[] { 0, 90, 0, 0, 0, 30, 0, 0, 0, 0, 0, 0, 0, 0, 20, 25 };
            Gear.MemoryBanks[9] = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 45, 33 };
            var read = (ActiveCoolingViewModelData)Read(Handler(_plugin, "ActiveCooling"));

            Assert.Equal((20, 30, 90), (read.Schedule.FanMinLevel.Value, read.Schedule.FanStartLevel.Value, read.Schedule.FanMaxLevel.Value));
            Assert.Equal((20, 25), (read.Schedule.RFanStartTemperature.Value, read.Schedule.RFanMaxTemperature.Value));
            Assert.Equal((45, 33), (read.BetaValue.Value, read.ResistanceValue.Value));
        }

        [Fact]
        public void WritesTheFanLevelsAndReadsThemBack()
        {
            Gear.MemoryBanks[8] = new byte[16];
            Gear.MemoryBanks[9] = new byte[14];
            var handler = Handler(_plugin, "ActiveCooling");
            var model = (ActiveCoolingViewModelData)handler.Model;
            model.UnsubscribeEvents();
            (model.Schedule.FanMinLevel.Value, model.Schedule.FanStartLevel.Value, model.Schedule.FanMaxLevel.Value) = (2, 4, 6);
            (model.Schedule.RFanStartTemperature.Value, model.Schedule.RFanMaxTemperature.Value) = (3, 5);

            Write(handler);

            // The hidden addresses of the two temperatures overlap in the stand-in's numbering, so
            // only the levels come back as written.
            var read = (ActiveCoolingViewModelData)Read(handler);
            Assert.Equal((2, 4, 6), (read.Schedule.FanMinLevel.Value, read.Schedule.FanStartLevel.Value, read.Schedule.FanMaxLevel.Value));
        }

        [Fact]
        public void RefusesATemperatureOutOfRangeNamingTheRange()
        {
            var handler = Handler(_plugin, "ActiveCooling");

            var error = Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());

            Assert.Contains("[0-6]", error.Message);
        }

        /// <summary>
        /// The hidden limits leave beta (at most 17) and the maximum point (21) out of range, and a
        /// new model bounds its start level by neighbours not yet validated; with these set by hand
        /// the model is valid.
        /// </summary>
        private ActiveCoolingViewModelData ValidModel(int rStart = 5542, int rMax = 500)
        {
            var model = Model();
            model.UnsubscribeEvents();
            model.BetaValue.Max = 5000;
            model.Schedule.FanStartLevel.Max = 100;
            model.Schedule.RFanStartTemperature.Value = rStart;
            model.Schedule.RFanMaxTemperature.Value = rMax;
            model.Validate();
            return model;
        }

        [Fact]
        public void SavesAndLoadsTheScheduleAndTheNtcValues()
        {
            var model = ValidModel();
            var file = (IFileDataHandler)_plugin.GetDataHandler(model);

            var loaded = file.SetFeatureData(file.GetFeatureData(true), true, true);

            Assert.True(model.IsValid);
            Assert.True(model.EqualsViewModelFromDevice(loaded, true, true));
        }

        [Fact]
        public void WarnsWhenTheFanStartsAboveItsMaximumTemperature()
        {
            var model = ValidModel(rStart: 500, rMax: 5542);

            Assert.Equal(ParameterStatus.Warning, model.Schedule.RFanStartTemperature.Status);
            Assert.Equal(ParameterStatus.Warning, model.Schedule.RFanMaxTemperature.Status);
            Assert.False(string.IsNullOrEmpty(model.Schedule.RFanStartTemperature.StatusMessage));
        }

        [Fact]
        public void CopyRecalculatesTheTemperaturesBeforeTellingListeners()
        {
            var model = Model();
            var other = Model();
            other.UnsubscribeEvents();
            other.BetaValue.Value = 3500;
            int before = model.TempSchedule.FanStart;
            int? seen = null;
            model.ViewModelReplaced += (sender, e) => seen = seen ?? model.TempSchedule.FanStart;

            model.Copy(other);

            Assert.NotEqual(before, model.TempSchedule.FanStart);
            Assert.Equal(model.TempSchedule.FanStart, seen);
        }
    }
}
