using System.Collections.Generic;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureLpt;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureLpt.FeatureLpt;

namespace Tests.FeatureLpt
{
    /// <summary>
    /// Execution state, test id and test result sit at address 3 of bank 0x6450. The device's mask
    /// has a clear bit for every test id it supports.
    /// </summary>
    [Collection("CommunicationManager")]
    public class LptTests : FeatureBusTest
    {
        private const ushort Bank = 0x6450;

        private readonly Plugin _plugin = new Plugin();
        private readonly FeatureDataHandlerBase _handler;

        public LptTests()
        {
            Gear.MemoryBanks[Bank] = new byte[8];
            _handler = Handler(_plugin, "LptV1");
        }

        private LptViewModelData Model => (LptViewModelData)_handler.Model;

        private void SupportTestIds1And3() =>
            _plugin.InitializeViewModel(new DeviceProperties { LptTestIdMask = new List<byte> { 0xF5, 0xFF } }, Model);

        [Fact]
        public void ReadsStateTestIdAndResult()
        {
            new byte[] { 2, 5, 3 }.CopyTo(Gear.MemoryBanks[Bank], 3);

            var read = (LptViewModelData)Read(_handler);

            Assert.Equal(new byte[] { 2, 5, 3 }, new[] { read.ExecutionState.Value, read.TestId.Value, read.TestResult.Value });
        }

        [Fact]
        public void StartsATestAndReadsItBackWithTheDevicesResult()
        {
            SupportTestIds1And3();
            Model.ExecutionState.Value = 2;
            Model.TestId.Value = 3;

            Write(_handler);
            Gear.MemoryBanks[Bank][5] = 1;
            var read = (LptViewModelData)Read(_handler);

            Assert.Equal(new byte[] { 0xFF, 2, 3 }, new[] { Gear.MemoryBanks[Bank][2], Gear.MemoryBanks[Bank][3], Gear.MemoryBanks[Bank][4] });
            Assert.Equal(new byte[] { 2, 3, 1 }, new[] { read.ExecutionState.Value, read.TestId.Value, read.TestResult.Value });
        }

        [Fact]
        public void OffersTheTestIdsOfTheMaskAndTakesTheFirstForAnotherOrNoneWithoutAny()
        {
            var none = (LptViewModelData)_plugin.GetViewModel(1);
            none.Validate();

            SupportTestIds1And3();
            var first = Model.TestId.Value;
            Model.TestId.Value = 2;

            Assert.Equal(new byte[] { 1, 3 }, Model.AvailableTestId);
            Assert.Equal((1, 1), (first, Model.TestId.Value));
            Assert.True(Model.IsValid);
            Assert.Equal(ParameterStatus.Invalid, none.TestId.Status);
        }

        [Fact]
        public void SavesAndLoadsTheValuesAndRefusesDataWithoutThem()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            SupportTestIds1And3();
            Model.TestId.Value = 3;
            Model.TestResult.Value = 2;

            var saved = file.GetFeatureData(true);
            var loaded = (LptViewModelData)file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.Lpt.Values);

            Assert.Equal((3, 2), (loaded.TestId.Value, loaded.TestResult.Value));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }
    }
}
