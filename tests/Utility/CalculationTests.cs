using System;
using System.Linq;
using System.Text;
using Utility;
using Xunit;

namespace Tests.Utility
{
    public class CalculationTests
    {
        private static readonly byte[] CheckInput = Encoding.ASCII.GetBytes("123456789");

        [Fact]
        public void CheckSumMakesTheSumOfAllBytesZero()
        {
            Assert.Equal(0xFD, Calculation.CalculateCheckSum(new byte[] { 0x01 }, 0x02));
            Assert.Equal(0, (byte)(CheckInput.Sum(b => b) + Calculation.CalculateCheckSum(CheckInput)));
        }

        [Fact]
        public void CrcsGiveTheirStandardCheckValues()
        {
            Assert.Equal(0xA1, Calculation.Calculate8BitPolynomialCrc(CheckInput));
            Assert.Equal(0x4B37, Calculation.Calculate16BitCrc(CheckInput));
            Assert.Equal(0x31C3, Calculation.CalculateCrc16Ccitt(CheckInput));
            // The bitwise form without augmentation equals the table form once two zero bytes follow.
            Assert.Equal(0x31C3, Calculation.CalculateFluoCrc(CheckInput.Concat(new byte[2]).ToArray()));
        }

        [Fact]
        public void AdditiveCrcWrapsAtSixteenBits()
        {
            Assert.Equal((ushort)(300 * 255 % 65536), Calculation.Calculate16BitAdditiveCrc(Enumerable.Repeat((byte)0xFF, 300).ToArray()));
        }

        [Fact]
        public void ThermistorResistanceAndTemperatureConvertBothWays()
        {
            Assert.Equal(33621, Calculation.TemperatureToResistance(0, 3950, 10000));
            Assert.Equal(0, Calculation.ResistanceToTemperature(33621, 3950, 10000));

            double withSeries = Calculation.TemperatureToResistanceDouble(85, 3435, 10000, 1000);
            Assert.Equal(85.0, Calculation.ResistanceToTemperatureDouble(withSeries, 3435, 10000, 1000), 6);
        }

        [Fact]
        public void MidpointOfTheNightLiesHalfwayBetweenSunsetAndSunrise()
        {
            // Sydney, 33°52'S 151°13'E, UTC+10 with daylight saving: sunset 20:09 on 1 January
            // 2024, sunrise 05:48 on 2 January 2024 (published sunrise and sunset tables, e.g.
            // timeanddate.com), so the middle of the night is at 00:58:30 on the second day.
            Assert.True(Calculation.CalculateMidpoint(-33.8688m, 151.2093m, 10, out var midpoint, true));
            var expected = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, 2, 0, 58, 30);
            Assert.InRange((midpoint - expected).TotalMinutes, -2, 2);

            // The polar night: the sun does not rise at 80°N in January.
            Assert.False(Calculation.CalculateMidpoint(80m, 15m, 1, out _, false));
        }

        [Theory]
        [InlineData(21, 10)]
        [InlineData(0, 0)]
        [InlineData(99, 48)]
        public void ArcPowerGivesItsLightLevel(int arcPower, int lightLevel)
        {
            Assert.Equal(lightLevel, Dali.ArcPowerToLightLevel(arcPower));
        }

        [Theory]
        [InlineData(10, 21)]
        [InlineData(0, 6)]
        [InlineData(100, 28)]
        public void LightLevelGivesTheNearestArcPower(int lightLevel, int arcPower)
        {
            Assert.Equal(arcPower, Dali.LightLevelToArcPower(lightLevel));
        }

        [Theory]
        [InlineData(1, 0.7)]
        [InlineData(2, 1.0)]
        [InlineData(3, 1.4)]
        [InlineData(5, 2.8)]
        [InlineData(15, 90.5)]
        public void FadeIndexGivesTheDaliFadeTime(int index, double seconds)
        {
            Assert.Equal(seconds, Dali.FadeIndexToSecond(index));
        }
    }
}
