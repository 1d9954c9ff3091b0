using System.Collections.Generic;
using FeatureCodedMainsReceiver;
using FeatureGenerics.DataHandler;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureCodedMainsReceiver.FeatureCodedMainsReceiver;

namespace Tests.FeatureCodedMainsReceiver
{
    [Collection("CommunicationManager")]
    public class CodedMainsReceiverTests : FeatureBusTest
    {
        private const ushort Bank = 0x9F00;

        private readonly Plugin _plugin = new Plugin();
        private readonly FeatureDataHandlerBase _handler;

        public CodedMainsReceiverTests()
        {
            Gear.MemoryBanks[Bank] = new byte[8];
            _handler = Handler(_plugin, "CodedMainsReceiverScript");
        }

        private CodedMainsReceiverViewModelData Model => (CodedMainsReceiverViewModelData)_handler.Model;

        [Fact]
        public void ReadsTheControlOutputByteOfTheDriver()
        {
            Gear.MemoryBanks[Bank][3] = 0x5A;

            var read = (CodedMainsReceiverViewModelData)Read(_handler);

            Assert.Equal(0x5A, read.ControlOutput.Value);
        }

        [Fact]
        public void WritesTheControlOutputIntoTheUnlockedBankAndReadsItBackEqual()
        {
            Model.ControlOutput.Value = 0x21;

            Write(_handler);
            var read = Read(_handler);

            Assert.Equal(new byte[] { 0xFF, 0x21 }, new[] { Gear.MemoryBanks[Bank][2], Gear.MemoryBanks[Bank][3] });
            Assert.True(read.EqualsViewModelFromDevice(Model, true, true));
        }

        [Fact]
        public void SavesAndLoadsTheControlOutputAndRefusesDataWithoutIt()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            Model.ControlOutput.Value = 0x33;

            var saved = file.GetFeatureData(true);
            var loaded = (CodedMainsReceiverViewModelData)file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.CodedMainsReceiver.ControlOutput);

            Assert.Equal(0x33, loaded.ControlOutput.Value);
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }
    }
}
