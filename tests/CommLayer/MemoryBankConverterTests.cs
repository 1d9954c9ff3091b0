using CommLayerInterface;
using Xunit;

namespace Tests.CommLayer
{
    public class MemoryBankConverterTests
    {
        [Theory]
        [InlineData(2, true, false, 48640)]
        [InlineData(48640, false, false, 2)]
        [InlineData(1, true, false, 1)]
        [InlineData(3, false, false, 0)]
        [InlineData(48641, false, true, 48641)]
        [InlineData(300, true, false, 300)]
        public void ConvertsMemoryBankNumbersBothWays(int number, bool subMbToMb, bool supportSubMb, int expected)
        {
            Assert.Equal((ushort)expected, MemoryBankConverter.ConvertMemorybankNumber((ushort)number, subMbToMb, supportSubMb));
        }
    }
}
