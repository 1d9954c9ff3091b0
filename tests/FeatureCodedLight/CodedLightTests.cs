using FeatureGenerics.DataHandler;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureCodedLight.FeatureCodedLight;

namespace Tests.FeatureCodedLight
{
    [Collection("CommunicationManager")]
    public class CodedLightTests : FeatureBusTest
    {
        private const ushort Bank = 0x6417;

        private readonly Plugin _plugin = new Plugin();

        public CodedLightTests()
        {
            Gear.MemoryBanks[Bank] = new byte[8];
        }

        [Fact]
        public void ReadsTheEnabledFlagFromTheDriver()
        {
            Gear.MemoryBanks[Bank][3] = 1;
            var handler = Handler(_plugin, "8E826309");
            handler.Model.FeatureEnabled = false;

            Assert.True(Read(handler).FeatureEnabled);
        }

        [Theory]
        [InlineData("8E826309")]
        [InlineData("BB4DA63A")]
        public void WritesTheEnabledFlagAndReadsItBackEqual(string scriptId)
        {
            Gear.MemoryBanks[Bank][3] = 1;
            var handler = Handler(_plugin, scriptId);
            handler.Model.FeatureEnabled = false;

            Write(handler);
            var read = Read(handler);

            Assert.Equal((0, 0xFF), (Gear.MemoryBanks[Bank][3], Gear.MemoryBanks[Bank][2]));
            Assert.True(read.EqualsViewModelFromDevice(handler.Model, true, true));
            Assert.Null(_plugin.GetScript("V1", Manager));
        }

        [Fact]
        public void SavesAndLoadsTheEnabledFlagAndRefusesDataWithoutIt()
        {
            var handler = Handler(_plugin, "8E826309");
            var file = (IFileDataHandler)handler;
            handler.Model.FeatureEnabled = false;

            var saved = file.GetFeatureData(true);
            var loaded = file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.CodedLight.Enabled);

            Assert.False(loaded.FeatureEnabled);
            Assert.Null(file.SetFeatureData(saved, true, true));
        }
    }
}
