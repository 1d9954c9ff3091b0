using System.Collections.Generic;
using FeatureGenerics.DataHandler;
using FeatureSrBridgeRelaySwitchedOutput;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureSrBridgeRelaySwitchedOutput.FeatureSrBridgeRelaySwitchedOutput;

namespace Tests.FeatureSrBridgeRelaySwitchedOutput
{
    [Collection("CommunicationManager")]
    public class SrBridgeRelaySwitchedOutputTests : FeatureBusTest
    {
        private const ushort Bank = 0x9C00;

        private readonly FeatureDataHandlerBase _handler;

        public SrBridgeRelaySwitchedOutputTests()
        {
            Gear.MemoryBanks[Bank] = new byte[6];
            _handler = Handler(new Plugin(), FeatureSet.SrBridgeRelaySwitchedOutput.ScriptId);
        }

        private SrBridgeRelaySwitchedOutputViewModelData Model => (SrBridgeRelaySwitchedOutputViewModelData)_handler.Model;

        [Fact]
        public void ReadsTheRelayBehaviourByteOfTheDriver()
        {
            Gear.MemoryBanks[Bank][4] = 0x00;

            var read = (SrBridgeRelaySwitchedOutputViewModelData)Read(_handler);

            Assert.Equal(0x00, read.RelayBehavior.Value);
        }

        [Fact]
        public void WritesTheRelayBehaviourIntoTheUnlockedBankAndReadsItBackEqual()
        {
            Model.RelayBehavior.Value = 0x00;

            Write(_handler);
            var read = Read(_handler);

            Assert.Equal(new byte[] { 0xFF, 0x00 }, new[] { Gear.MemoryBanks[Bank][2], Gear.MemoryBanks[Bank][4] });
            Assert.True(read.EqualsViewModelFromDevice(Model, true, true));
        }

        [Fact]
        public void SavesAndLoadsTheRelayBehaviourAndRefusesDataWithoutIt()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            Model.RelayBehavior.Value = 0x00;

            var saved = file.GetFeatureData(true);
            var loaded = (SrBridgeRelaySwitchedOutputViewModelData)file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior);

            Assert.Equal(0x00, loaded.RelayBehavior.Value);
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }
    }
}
