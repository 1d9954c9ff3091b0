using System;
using System.Linq;
using DeviceLayerInterface;
using FeatureClo;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using Tests.Features;
using Xunit;
using CloPlugin = FeatureClo.FeatureClo;

namespace Tests.FeatureClo
{
    /// <summary>
    /// CLO on a driver that keeps it in memory bank 0xCB6E: the enable flag at 3 and 16 scenes of
    /// (steps, dim level) from 4.
    /// </summary>
    [Collection("CommunicationManager")]
    public class CloTests : FeatureBusTest
    {
        private const ushort Bank = 0xCB6E;
        private readonly IFeaturePlugin _plugin = new CloPlugin();

        private static CLOViewModel With(CLOViewModel model, params (int hours, int level)[] scenes)
        {
            model.HasEnabled = true;
            foreach (var (hours, level) in scenes)
                model.Schedule.Parameters.Add(new CLOScene(model.StepValue, model.MaxBurningHours, model.MaxDimLevel)
                {
                    WorkingHours = { Value = hours }, DimLevel = { Value = level }
                });
            return model;
        }

        private CLOViewModel Model(params (int hours, int level)[] scenes)
        {
            return With((CLOViewModel)_plugin.GetViewModel(1), scenes);
        }

        private static (int, int)[] Scenes(CLOViewModelData model)
        {
            return model.Schedule.Parameters.Select(s => (s.WorkingHours.Value, s.DimLevel.Value)).ToArray();
        }

        [Fact]
        public void ReadsTheEnableFlagAndTheScheduleFromTheDriver()
        {
            var image = new byte[36];
            new byte[] { 0, 5, 10, 7 }.CopyTo(image, 4);
            for (int i = 8; i < 36; i += 2)
                (image[i], image[i + 1]) = (20, 9);
            Gear.MemoryBanks[Bank] = image;
            var handler = Handler(_plugin, "Clo");
            handler.Model.HasEnabled = true;

            var read = (CLOViewModelData)Read(handler);
            Assert.False(read.FeatureEnabled);
            Assert.Equal(new[] { (0, 5), (100, 7), (200, 9) }, Scenes(read));
        }

        [Fact]
        public void WritesTheScheduleAsStepsPaddedToSixteenScenesAndReadsItBackEqual()
        {
            Gear.MemoryBanks[Bank] = new byte[36];
            var handler = Handler(_plugin, "Clo");
            var model = With((CLOViewModel)handler.Model, (0, 5), (100, 7), (200, 9));
            model.FeatureEnabled = true;

            Write(handler);
            Assert.Equal(1, Gear.MemoryBanks[Bank][3]);
            Assert.Equal(new byte[] { 0, 5, 10, 7 }.Concat(Enumerable.Repeat(new byte[] { 20, 9 }, 14).SelectMany(b => b)),
                Gear.MemoryBanks[Bank].Skip(4));

            Assert.True(model.EqualsViewModelFromDevice(Read(handler), true, true));
        }

        [Theory]
        [InlineData(0, 5)]
        [InlineData(3, 101)]
        public void RefusesAnEmptyScheduleAndALevelTheDriverCannotTakeBeforeWriting(int count, int level)
        {
            Gear.MemoryBanks[Bank] = new byte[36];
            var handler = Handler(_plugin, "Clo");
            With((CLOViewModel)handler.Model, Enumerable.Range(0, count).Select(i => (i * 10, level)).ToArray());

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
            Assert.All(Gear.MemoryBanks[Bank], b => Assert.Equal(0, b));
        }

        [Fact]
        public void SavesAndLoadsEnableAndSchedule()
        {
            var model = Model((0, 5), (100, 7), (200, 9));
            model.FeatureEnabled = true;
            var file = (IFileDataHandler)_plugin.GetDataHandler(model);

            var loaded = file.SetFeatureData(file.GetFeatureData(true), true, true);

            Assert.True(model.EqualsViewModelFromDevice(loaded, true, true));
        }

        [Fact]
        public void TakesStepAndLevelLimitsFromTheDeviceAndRefusesAZeroStep()
        {
            var model = Model();
            _plugin.InitializeViewModel(new DeviceProperties { BurninHoursClipInterval = 100, MaxPowerLevel = 80 }, model);

            Assert.Equal(100, model.StepValue);
            Assert.Equal(80, model.MaxDimLevel);
            Assert.Equal(15, model.Schedule.Parameters.Count);
            Assert.Throws<InvalidOperationException>(() =>
                _plugin.InitializeViewModel(new DeviceProperties { BurninHoursClipInterval = 0 }, model));
        }

        [Fact]
        public void CorrectsAScheduleToSixteenScenesStartingAtZeroInOrder()
        {
            var model = Model(Enumerable.Range(1, 20).Select(i => (i * 10, 5)).Reverse().ToArray());

            model.ValidateAndCorrect();

            Assert.Equal(16, model.Schedule.Parameters.Count);
            Assert.Equal(0, model.Schedule.Parameters[0].WorkingHours.Value);
            Assert.True(Scenes(model).Select(s => s.Item1).SequenceEqual(Scenes(model).Select(s => s.Item1).OrderBy(h => h)));
        }

        [Fact]
        public void CorrectsWorkingHoursToTheNearestStep()
        {
            var model = Model((0, 5), (27, 5), (41, 5));

            model.ValidateAndCorrect();

            Assert.Equal(new[] { 0, 30, 40 }, Scenes(model).Select(s => s.Item1).Take(3));
        }
    }
}
