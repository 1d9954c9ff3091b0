using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.DataHandler;
using FeatureMotorControl;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureMotorControl.FeatureMotorControl;

namespace Tests.FeatureMotorControl
{
    /// <summary>
    /// The handler reads the device's values from the script's table under column names that are
    /// hidden strings, so a read from the device cannot be taken into the model here.
    /// </summary>
    [Collection("CommunicationManager")]
    public class MotorControlTests : FeatureBusTest
    {
        private const ushort Bank = 50947;

        private readonly Plugin _plugin = new Plugin();
        private readonly FeatureDataHandlerBase _handler;

        public MotorControlTests()
        {
            Gear.MemoryBanks[Bank] = new byte[40];
            _handler = Handler(_plugin, "MotorControl.v1");
        }

        private MotorControlViewModelData Model => (MotorControlViewModelData)_handler.Model;

        private void SetTilt(int minRange, int maxRange, int steps, int minSpeed, int maxSpeed, int speed)
        {
            Model.EnableTilt.Value = true;
            Model.MinTiltRange.Value = minRange;
            Model.MaxTiltRange.Value = maxRange;
            Model.TiltFullRangeSteps.Value = steps;
            Model.MinTiltSpeed.Value = minSpeed;
            Model.MaxTiltSpeed.Value = maxSpeed;
            Model.CurrentTiltSpeed.Value = speed;
        }

        [Fact]
        public void WritesTheThreeMotorsIntoTheUnlockedBankRangesOffsetBigEndian()
        {
            SetTilt(-100, 120, 4001, 10, 150, 20);

            Write(_handler);

            var bank = Gear.MemoryBanks[Bank];
            Assert.Equal(new byte[] { 1, 0x7C, 0x9C, 0x7D, 0x78, 0x0F, 0xA1, 10, 150, 20 }, bank.Skip(4).Take(10));
            Assert.Equal(new byte[] { 0, 0x7D, 0x00, 0x7D, 0x09, 0x0D, 0x05, 0, 150, 0 }, bank.Skip(24).Take(10));
            Assert.Equal(0xFF, bank[2]);
        }

        [Fact]
        public void SavesAndLoadsTheMotorsAndRefusesDataWithoutThem()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            SetTilt(-90, 90, 2000, 5, 100, 50);
            Model.Validate();

            var saved = file.GetFeatureData(true);
            var loaded = file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.MotorControl.Values);

            Assert.True(loaded.IsValid);
            Assert.True(loaded.EqualsViewModelFromDevice(Model, true, true));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }

        [Theory]
        [InlineData(-90, 90, 5, 100, 50, true)]
        [InlineData(90, -90, 5, 100, 50, false)]
        [InlineData(-90, 90, 100, 5, 50, false)]
        [InlineData(-90, 90, 5, 100, 120, false)]
        public void RefusesCrossedRangesOrSpeedsAndASpeedOutsideThem(int minRange, int maxRange, int minSpeed, int maxSpeed, int speed, bool valid)
        {
            Model.UnsubscribeEvents();
            SetTilt(minRange, maxRange, 2000, minSpeed, maxSpeed, speed);

            Model.Validate();

            Assert.Equal(valid, Model.IsValid);
        }

        [Fact]
        public void ResetsACrossedRangeToTheDefaults()
        {
            // The defaults are hidden constants, which read as their indexes 14, 15 and 16.
            Model.UnsubscribeEvents();
            SetTilt(90, -90, 2000, 5, 100, 50);

            Model.ValidateAndCorrect();

            Assert.Equal((14, 15, 16), (Model.MinTiltRange.Value, Model.MaxTiltRange.Value, Model.TiltFullRangeSteps.Value));
        }

        [Fact]
        public void ResetsACrossedZoomRangeToTheZoomDefaults()
        {
            Model.UnsubscribeEvents();
            Model.MinZoomRange.Value = 7;
            Model.MaxZoomRange.Value = 2;
            Model.ZoomFullRangeSteps.Value = 2000;

            Model.ValidateAndCorrect();

            Assert.Equal((0, 9, 3333), (Model.MinZoomRange.Value, Model.MaxZoomRange.Value, Model.ZoomFullRangeSteps.Value));
        }
    }
}
