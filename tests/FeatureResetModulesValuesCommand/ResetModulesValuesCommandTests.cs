using FeatureGenerics.DataHandler;
using FeatureResetModulesValuesCommand;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureResetModulesValuesCommand.FeatureResetModulesValuesCommand;

namespace Tests.FeatureResetModulesValuesCommand
{
    /// <summary>
    /// Bank and address are hidden; their placeholders give each its index: bank 12, address 10.
    /// The read takes its byte positions from the same hidden table, so it needs the real values.
    /// </summary>
    [Collection("CommunicationManager")]
    public class ResetModulesValuesCommandTests : FeatureBusTest
    {
        private const ushort Bank = 12;

        [Fact]
        public void WritesTheLampUpTimeInSecondsAndTheResetFlag()
        {
            Gear.MemoryBanks[Bank] = new byte[16];
            var handler = Handler(new Plugin(), FeatureSet.ResetModulesValuesCommand.Values);
            var model = (ResetModulesValuesCommandViewModelData)handler.Model;
            model.SetLampUpTime.Value = 2;
            model.ResetEnabled.Value = true;

            Write(handler);

            var bank = Gear.MemoryBanks[Bank];
            Assert.Equal(new byte[] { 1, 0, 0, 0x1C, 0x20, 1 }, new[] { bank[10], bank[11], bank[12], bank[13], bank[14], bank[15] });
            Assert.Equal(0xFF, bank[2]);
        }
    }
}
