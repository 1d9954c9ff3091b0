using System.Text;
using ConversionWrapper;
using Xunit;

namespace Tests.ConversionWrapper
{
    public class ConversionDllWrapperTests
    {
        [Fact]
        public void PasswordBytesRoundTripThroughHex()
        {
            var password = new byte[] { 1, 2, 3, 4, 5 };
            var hex = ConversionDllWrapper.Convert(password);
            Assert.Equal(10, hex.Length);
            Assert.NotEqual("0102030405", hex);
            Assert.Equal(password, ConversionDllWrapper.DeConvert(hex));
        }

        [Fact]
        public void TextEncryptedToHexDecryptsBack()
        {
            var encrypted = ConversionDllWrapper.Convert("<Project Name=\"Température 25 °C\" />", true);
            Assert.Matches("^[0-9A-Fa-f]+$", encrypted);
            Assert.Equal("<Project Name=\"Température 25 °C\" />", ConversionDllWrapper.Convert(encrypted, false));
        }
    }
}
