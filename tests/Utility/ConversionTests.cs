using System;
using Utility;
using Xunit;

namespace Tests.Utility
{
    public class ConversionTests
    {
        [Fact]
        public void HexStringAndBytesConvertBothWays()
        {
            byte[] bytes = Conversion.ParseHexStringToByteArray("01-aB-ff");

            Assert.Equal(new byte[] { 0x01, 0xAB, 0xFF }, bytes);
            Assert.Equal("01ABFF", Conversion.ParseByteArrayToHexString(bytes));
        }

        [Theory]
        [InlineData("", typeof(ArgumentException))]
        [InlineData("0-1A", typeof(ArgumentException))]
        [InlineData("0G", typeof(FormatException))]
        public void BadHexStringIsRefusedWithAMessage(string hex, Type exceptionType)
        {
            var exception = Assert.Throws(exceptionType, () => Conversion.ParseHexStringToByteArray(hex));

            Assert.False(string.IsNullOrEmpty(exception.Message));
            Assert.False(Conversion.TryParseHexStringToByteArray(hex, out _));
        }

        [Fact]
        public void NumbersAreEncodedAsBcd()
        {
            Assert.Equal(new byte[] { 0x95 }, Conversion.ConvertUnsignedLongToBcd(5, '9'));
            Assert.Equal(new byte[] { 0x77, 0x77, 0x71, 0x23 }, Conversion.ConvertUnsignedLongToBcdWithLeftPadding(123, 4, '7'));
        }

        [Fact]
        public void BcdRefusesANumberTooLongOrAPadThatIsNoDigit()
        {
            Assert.Throws<ArgumentException>(() => Conversion.ConvertUnsignedLongToBcdWithLeftPadding(12345, 2));
            Assert.Throws<ArgumentOutOfRangeException>(() => Conversion.ConvertUnsignedLongToBcd(5, 'A'));
        }

        [Fact]
        public void IntegersConvertToBytesInBothByteOrders()
        {
            Assert.Equal(new byte[] { 0x12, 0x34 }, ((ushort)0x1234).ToBigEndianByteArray());
            Assert.Equal(new byte[] { 0x34, 0x12 }, ((ushort)0x1234).ToLittleEndianByteArray());
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44 }, 0x11223344u.ToBigEndianByteArray());
            Assert.Equal(new byte[] { 0x44, 0x33, 0x22, 0x11 }, 0x11223344u.ToLittleEndianByteArray());
            Assert.Equal(0xDEADBEEFu, 0xDEADBEEFu.ToBigEndianByteArray().ToUInt());
        }

        [Fact]
        public void ToUIntRefusesAnArrayNotFourBytesLong()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new byte[] { 1, 2, 3 }.ToUInt());
        }
    }
}
