using System.Collections.Generic;
using FeatureGenerics.DataHandler;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureQuickLampStart.FeatureQuickLampStart;

namespace Tests.FeatureQuickLampStart
{
    /// <summary>
    /// The state is read at 0x0A of bank 0xC933 and set by command 0x65 entered in bank 0xC932,
    /// whose parameter is 0 to enable and 1 to disable.
    /// </summary>
    [Collection("CommunicationManager")]
    public class QuickLampStartTests : FeatureBusTest
    {
        private const ushort Bank = 0xC933;
        private const ushort CommandBank = 0xC932;

        private readonly FeatureDataHandlerBase _handler;

        public QuickLampStartTests()
        {
            Gear.MemoryBanks[Bank] = new byte[16];
            Gear.MemoryBanks[CommandBank] = new byte[16];
            _handler = Handler(new Plugin(), "FluoZentevikIntelliluxVer0103Id");
            _handler.Model.HasEnabled = true;
        }

        [Theory]
        [InlineData(0, false)]
        [InlineData(7, true)]
        public void ReadsAnyNonZeroByteAsEnabled(byte value, bool enabled)
        {
            _handler.Model.FeatureEnabled = !enabled;
            Gear.MemoryBanks[Bank][0x0A] = value;

            Assert.Equal(enabled, Read(_handler).FeatureEnabled);
        }

        [Theory]
        [InlineData(true, 0)]
        [InlineData(false, 1)]
        public void WritesTheStateByCommandWithTheParameterInverted(bool enabled, byte parameter)
        {
            _handler.Model.FeatureEnabled = enabled;

            Write(_handler);

            var entry = Gear.MemoryBanks[CommandBank];
            Assert.Equal(new byte[] { parameter, 0x65 }, new[] { entry[11], entry[12] });
            Assert.Equal(0xFF, entry[2]);
        }

        [Fact]
        public void SavesAndLoadsTheStateAndRefusesDataWithoutIt()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            _handler.Model.FeatureEnabled = true;

            var saved = file.GetFeatureData(true);
            _handler.Model.FeatureEnabled = false;
            var loaded = file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.QuickLampStart.QuickLampStartEnabled);

            Assert.True(loaded.FeatureEnabled);
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }
    }
}
