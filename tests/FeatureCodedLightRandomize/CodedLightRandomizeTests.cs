using Tests.Features;
using Xunit;
using Plugin = FeatureCodedLightRandomize.FeatureCodedLightRandomize;

namespace Tests.FeatureCodedLightRandomize
{
    [Collection("CommunicationManager")]
    public class CodedLightRandomizeTests : FeatureBusTest
    {
        private const ushort Bank = 0x6417;

        private readonly Plugin _plugin = new Plugin();

        public CodedLightRandomizeTests()
        {
            Gear.MemoryBanks[Bank] = new byte[12];
        }

        [Theory]
        [InlineData(true, 3)]
        [InlineData(false, 2)]
        public void WritesTheRandomisationFlagAndLeavesTheBankLocked(bool enabled, byte expected)
        {
            var handler = Handler(_plugin, "V1");
            handler.Model.FeatureEnabled = enabled;

            Run(handler, handler.WriteEnabled);

            Assert.Equal(new byte[] { 0, expected }, new[] { Gear.MemoryBanks[Bank][8], Gear.MemoryBanks[Bank][9] });
            Assert.Equal(0xFF, Gear.MemoryBanks[Bank][2]);
        }
    }
}
