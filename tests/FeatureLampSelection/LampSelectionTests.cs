using System;
using System.Linq;
using CommLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureLampSelection;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureLampSelection.FeatureLampSelection;

namespace Tests.FeatureLampSelection
{
    /// <summary>
    /// Two generations of drivers: "SCRIPT_READ_LAMP_SELECTION" keeps the offered lamps at 34 and
    /// the selected one at 31 of bank 0xCAC3 (id high, id low, version); "SCRIPT_WRITE_LAMP_SELECTION"
    /// keeps the number of lamp tables at 6, the offered lamps at 9 and the selected one at 7 of bank
    /// 0xC80D (id, version) and takes a new selection as command 0x0A in bank 0xC802. The stand-in
    /// answers each read of a place with the same bytes, so a driver offers one lamp.
    /// </summary>
    [Collection("CommunicationManager")]
    public class LampSelectionTests : FeatureBusTest
    {
        private const ushort GoodsOutBank = 0xCAC3;
        private const ushort GenericBank = 0xC80D;
        private const ushort GenericCommandBank = 0xC802;
        private const string ReadScript = "SCRIPT_READ_LAMP_SELECTION";
        private const string WriteScript = "SCRIPT_WRITE_LAMP_SELECTION";

        private readonly Plugin _plugin = new Plugin();

        public LampSelectionTests()
        {
            foreach (var bank in new[] { GoodsOutBank, GenericBank, GenericCommandBank })
                Gear.MemoryBanks[bank] = new byte[40];
        }

        private static LampSelectionViewModelData Data(FeatureViewModel model) => (LampSelectionViewModelData)model;

        private static LampSelection Lamp(int id, int version)
        {
            var lamp = new LampSelection();
            lamp.Id.Value = id;
            lamp.Version.Value = version;
            return lamp;
        }

        /// <summary>
        /// The handler for the generic drivers, its model selecting the given lamp, set to write as
        /// the features handler does.
        /// </summary>
        private FeatureDataHandlerBase Writing(LampSelection selected)
        {
            var handler = Handler(_plugin, WriteScript);
            Data(handler.Model).SelectableLamps.Parameters.Clear();
            Data(handler.Model).SelectableLamps.Parameters.Add(selected);
            handler.TempModel = (FeatureViewModel)handler.Model.Clone();
            handler.State = ReadWriteStatus.Writing;
            return handler;
        }

        [Fact]
        public void ReadsTheOfferedLampsWithTheirNamesAndTheSelectedOne()
        {
            var bank = Gear.MemoryBanks[GoodsOutBank];
            (bank[34], bank[35], bank[36]) = (0, 9, 2);
            (bank[31], bank[32], bank[33]) = (0, 9, 2);

            var read = Data(Read(Handler(_plugin, ReadScript)));

            var lamp = Assert.Single(read.SelectableLamps.Parameters);
            Assert.Equal((9, "Goods out short", 2, 0), (lamp.Id.Value, lamp.Type, lamp.Version.Value, read.SelectedLampIndex.Value));
        }

        [Fact]
        public void ReadsNoLampFromADriverThatCountsNoLampTables()
        {
            var bank = Gear.MemoryBanks[GenericBank];
            (bank[6], bank[9], bank[10]) = (0, 5, 3);

            var read = Data(Read(Handler(_plugin, WriteScript)));

            Assert.Empty(read.SelectableLamps.Parameters);
        }

        [Fact]
        public void WritesTheSelectedLampInTheVersionTheDriverOffers()
        {
            var bank = Gear.MemoryBanks[GenericBank];
            (bank[6], bank[9], bank[10]) = (1, 5, 3);
            var handler = Writing(Lamp(5, 2));

            Run(handler, handler.WriteConfiguration);

            // Version and id end before the command address, then the command and the checksum.
            Assert.Equal(new byte[] { 3, 5, 0x0A }, new ArraySegment<byte>(Gear.MemoryBanks[GenericCommandBank], 10, 3));
        }

        [Fact]
        public void DoesNotWriteALampTheDriverNoLongerOffers()
        {
            var bank = Gear.MemoryBanks[GenericBank];
            (bank[6], bank[9], bank[10]) = (0, 5, 3);
            var handler = Writing(Lamp(7, 1));

            Run(handler, handler.WriteConfiguration);

            Assert.False(handler.ActionResult);
            Assert.NotEmpty(handler.StatusMessage);
            Assert.All(Gear.MemoryBanks[GenericCommandBank], b => Assert.Equal(0, b));
        }

        [Fact]
        public void MarksAnEmptyLampListAndAMissingSelection()
        {
            var model = Data(_plugin.GetViewModel(1, null, null));
            model.UnsubscribeEvents();
            model.SelectedLampIndex.Value = -1;
            model.Validate();
            Assert.Equal(0, model.SelectedLampIndex.Value);
            Assert.False(model.SelectedLampIndex.IsValid);

            model.SelectableLamps.Parameters.Clear();
            model.Validate();
            Assert.False(model.SelectableLamps.IsValid);
        }

        [Fact]
        public void SavesAndLoadsTheLampsAndTheSelectionAndRefusesDataWithoutLamps()
        {
            var handler = Handler(_plugin, ReadScript);
            var file = (IFileDataHandler)handler;
            var model = Data(handler.Model);
            model.SelectableLamps.Parameters.Clear();
            model.SelectableLamps.Parameters.Add(Lamp(4, 1));
            model.SelectableLamps.Parameters.Add(Lamp(6, 2));
            model.SelectedLampIndex.Max = 1;
            model.SelectedLampIndex.Value = 1;
            model.Validate();

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, false, true));
            saved.ItemData[FeatureSet.LampSelection.AvailableLamps].FeatureData.Rows.Clear();

            Assert.Equal(new[] { 4, 6 }, loaded.SelectableLamps.Parameters.Select(l => l.Id.Value));
            Assert.Equal(1, loaded.SelectedLampIndex.Value);
            Assert.Null(file.SetFeatureData(saved, false, true));
        }
    }
}
