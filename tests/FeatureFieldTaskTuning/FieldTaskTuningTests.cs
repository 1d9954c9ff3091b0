using System;
using FeatureFieldTaskTuning;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureFieldTaskTuning.FeatureFieldTaskTuning;

namespace Tests.FeatureFieldTaskTuning
{
    /// <summary>
    /// The percentage is byte 3 of bank 0xCC; the script id is the value's key.
    /// </summary>
    [Collection("CommunicationManager")]
    public class FieldTaskTuningTests : FeatureBusTest
    {
        private const ushort Bank = 0xCC;

        private readonly Plugin _plugin = new Plugin();

        public FieldTaskTuningTests()
        {
            Gear.MemoryBanks[Bank] = new byte[8];
        }

        private static FieldTaskTuningViewModelData Data(FeatureViewModel model) => (FieldTaskTuningViewModelData)model;

        private FeatureDataHandlerBase Handler() => Handler(_plugin, FeatureSet.FieldTaskTuning.FieldTaskTuningValue);

        [Fact]
        public void ReadsThePercentage()
        {
            Gear.MemoryBanks[Bank][3] = 80;

            Assert.Equal(80, Data(Read(Handler())).FieldTaskTuningValue.Value);
        }

        [Fact]
        public void WritesThePercentageAndReadsItBackEqual()
        {
            var handler = Handler();
            Data(handler.Model).FieldTaskTuningValue.Value = 65;

            Write(handler);
            var read = Read(handler);

            Assert.Equal(65, Gear.MemoryBanks[Bank][3]);
            Assert.Equal(0xFF, Gear.MemoryBanks[Bank][2]);
            Assert.True(read.EqualsViewModelFromDevice(handler.Model, false, true));
        }

        [Theory]
        [InlineData(-1)]
        [InlineData(101)]
        public void RefusesToWriteAValueOutside0To100(int value)
        {
            var handler = Handler();
            handler.Model.UnsubscribeEvents();
            Data(handler.Model).FieldTaskTuningValue.Value = value;

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
        }

        [Fact]
        public void SavesAndLoadsThePercentageAndRefusesDataWithoutIt()
        {
            var handler = Handler();
            var file = (IFileDataHandler)handler;
            Data(handler.Model).FieldTaskTuningValue.Value = 150;

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, false, true));
            saved.ItemData.Clear();

            Assert.Equal(100, loaded.FieldTaskTuningValue.Value);
            Assert.Null(file.SetFeatureData(saved, false, true));
        }
    }
}
