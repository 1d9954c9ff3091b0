using System;
using System.Linq;
using FeatureCodedLightInjector;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureCodedLightInjector.FeatureCodedLightInjector;

namespace Tests.FeatureCodedLightInjector
{
    /// <summary>
    /// The injector's bank, offsets, lengths and limits come from its hidden lookup, which gives
    /// back the number asked for: bank 15, offsets as written below, symbol rate 12 to 13,
    /// modulation depth 11 to 14, absolute/relative below 1.
    /// </summary>
    [Collection("CommunicationManager")]
    public class CodedLightInjectorTests : FeatureBusTest
    {
        private const ushort Bank = 15;
        private const string ScriptId = "CodedLightDataFormat";

        private readonly Plugin _plugin = new Plugin();

        public CodedLightInjectorTests()
        {
            Gear.MemoryBanks[Bank] = new byte[32];
        }

        private static CodedLightInjectorViewModelData Data(FeatureViewModel model) => (CodedLightInjectorViewModelData)model;

        [Fact]
        public void ReadsTheEnabledFlagFromTheDriver()
        {
            Gear.MemoryBanks[Bank][10] = 1;
            var handler = Handler(_plugin, ScriptId);
            handler.Model.FeatureEnabled = false;
            handler.TempModel = (FeatureViewModel)handler.Model.Clone();

            Run(handler, handler.ReadEnabled);

            Assert.True(handler.TempModel.FeatureEnabled);
        }

        [Fact]
        public void WritesEachSettingAtItsOffsetAndThenTheCrcOfTheWrittenBytesInOffsetOrder()
        {
            var handler = Handler(_plugin, ScriptId);
            var model = Data(handler.Model);
            // The symbol rate the script takes lies below the view model's own minimum.
            model.UnsubscribeEvents();
            model.UseCrc.Value = false;
            model.CrcPreloadValue.Value = 0x5A;
            model.Imi.Value = 7;
            model.Ipi.Value = 8;
            model.UseRandomData.Value = true;
            model.SymbolRate.Value = 12;
            model.ModulationDepth.Value = 13;
            model.AbsRel.Value = 0;
            model.DataLength.Value = 3;
            model.CodedLightData.Value = "A5";

            Write(handler);

            var written = new byte[] { 0x5A, 0, 0, 0, 7, 8, 1, 1, 0, 12, 0, 0, 0, 0, 3, 0xA5, 13 };
            // Offsets 3, 6 to 12 and 16 to 19 were written; 4, 5 and 13 to 15 were not.
            var crc = Calculation.Calculate8BitPolynomialCrcWithInversedOutput(new byte[] { 0x5A, 0, 7, 8, 1, 1, 0, 12, 0, 3, 0xA5, 13 });
            Assert.Equal(written.Concat(new[] { crc }), Gear.MemoryBanks[Bank].Skip(3).Take(18));
            Assert.Equal(0xFF, Gear.MemoryBanks[Bank][2]);
        }

        [Fact]
        public void RefusesASymbolRateOutsideItsRangeBeforeQueueingIt()
        {
            var handler = Handler(_plugin, ScriptId);
            handler.Model.UnsubscribeEvents();
            Data(handler.Model).SymbolRate.Value = 14;

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
            Assert.Equal(0, Gear.MemoryBanks[Bank][11]);
        }

        [Fact]
        public void SavesAndLoadsTheSettingsAndRefusesThemInAnOlderVersion()
        {
            var handler = Handler(_plugin, ScriptId, 2);
            var file = (IFileDataHandler)handler;
            Data(handler.Model).Imi.Value = 9;
            handler.Model.FeatureEnabled = false;

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, true, true));

            Assert.Equal((9, false), (loaded.Imi.Value, loaded.FeatureEnabled));
            Assert.Null(((IFileDataHandler)Handler(_plugin, ScriptId, 1)).SetFeatureData(saved, true, true));
        }

        [Fact]
        public void LoadsTheCodedLightTextOfVersion0DataAsTenBytes()
        {
            var file = (IFileDataHandler)Handler(_plugin, ScriptId, 2);
            var saved = file.GetFeatureData(true);
            saved.FeatureVersion = 0;
            saved.ItemData[FeatureSet.CodedLightInjector.CodedLightData].FeatureData.Rows[0][0] = "AB";

            var loaded = Data(file.SetFeatureData(saved, true, true));

            Assert.Equal("41420000000000000000", loaded.CodedLightData.Value);
        }
    }
}
