using System.Text;
using FeatureGenerics.DataHandler;
using FeaturePowerBox;
using Tests.Features;
using Xunit;
using Plugin = FeaturePowerBox.FeaturePowerBox;

namespace Tests.FeaturePowerBox
{
    /// <summary>
    /// Serial number, 10NC, LLC designation and software version stand as text at 4, 16, 32 and 57
    /// of bank 21504.
    /// </summary>
    [Collection("CommunicationManager")]
    public class PowerBoxTests : FeatureBusTest
    {
        private const ushort Bank = 21504;

        private readonly FeatureDataHandlerBase _handler;

        public PowerBoxTests()
        {
            var bank = Gear.MemoryBanks[Bank] = new byte[70];
            Encoding.ASCII.GetBytes("SN0123456789").CopyTo(bank, 4);
            Encoding.ASCII.GetBytes("9290012345678").CopyTo(bank, 16);
            Encoding.ASCII.GetBytes("LLC-PB-100-XY").CopyTo(bank, 32);
            Encoding.ASCII.GetBytes("V01.02.03").CopyTo(bank, 57);
            _handler = Handler(new Plugin(), "PowerBoxScript");
        }

        private static string[] Values(PowerBoxViewModelData m) =>
            new[] { m.SerialNumber.Value, m.CommercialDesignation10Nc.Value, m.CommercialDesignationLlc.Value, m.SwVersion.Value };

        [Fact]
        public void ReadsEachFieldUpToTheNext()
        {
            var read = (PowerBoxViewModelData)Read(_handler);

            Assert.Equal(new[] { "SN0123456789", "9290012345678", "LLC-PB-100-XY", "V01.02.03" }, Values(read));
        }

        [Fact]
        public void LoadingAFileKeepsTheValuesReadFromTheDevice()
        {
            var file = (IFileDataHandler)_handler;
            var read = Values((PowerBoxViewModelData)Read(_handler));
            _handler.Model.Copy(_handler.TempModel);

            var loaded = (PowerBoxViewModelData)file.SetFeatureData(file.GetFeatureData(true), true, true);

            Assert.Equal(read, Values(loaded));
        }
    }
}
