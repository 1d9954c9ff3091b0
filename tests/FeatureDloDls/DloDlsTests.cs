using FeatureDloDls;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureDloDls.FeatureDloDls;

namespace Tests.FeatureDloDls
{
    /// <summary>
    /// The override and switching flags are the bytes at addresses 3 and 4 of bank 0x6300.
    /// </summary>
    [Collection("CommunicationManager")]
    public class DloDlsTests : FeatureBusTest
    {
        private const ushort Bank = 0x6300;
        private const string ScriptId = "DloDlsScript";

        private readonly Plugin _plugin = new Plugin();

        public DloDlsTests()
        {
            Gear.MemoryBanks[Bank] = new byte[8];
        }

        private static (bool, bool) Flags(FeatureViewModel model) =>
            (((DloDlsViewModelData)model).Override.Value, ((DloDlsViewModelData)model).Switching.Value);

        [Theory]
        [InlineData(1, 0, true, false)]
        [InlineData(2, 1, false, true)]
        public void ReadsAFlagAsSetOnlyWhenItsByteIsOne(byte overrideByte, byte switchingByte, bool overrideSet, bool switchingSet)
        {
            Gear.MemoryBanks[Bank][3] = overrideByte;
            Gear.MemoryBanks[Bank][4] = switchingByte;

            Assert.Equal((overrideSet, switchingSet), Flags(Read(Handler(_plugin, ScriptId))));
        }

        [Fact]
        public void WritesBothFlagsAndReadsThemBackEqual()
        {
            var handler = Handler(_plugin, ScriptId);
            ((DloDlsViewModelData)handler.Model).Switching.Value = true;

            Write(handler);

            Assert.Equal(new byte[] { 0, 1 }, new[] { Gear.MemoryBanks[Bank][3], Gear.MemoryBanks[Bank][4] });
            Assert.Equal((false, true), Flags(Read(handler)));
        }

        [Fact]
        public void SavesAndLoadsBothFlagsAndRefusesDataMissingOne()
        {
            var handler = Handler(_plugin, ScriptId);
            var file = (IFileDataHandler)handler;
            ((DloDlsViewModelData)handler.Model).Override.Value = true;

            var saved = file.GetFeatureData(true);
            var loaded = file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.DloDls.Switching);

            Assert.Equal((true, false), Flags(loaded));
            Assert.Null(file.SetFeatureData(saved, true, true));
        }
    }
}
