using System.Linq;
using FeatureCctMultiChannel;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureCctMultiChannel.FeatureCctMultiChannel;

namespace Tests.FeatureCctMultiChannel
{
    [Collection("CommunicationManager")]
    public class CctMultiChannelTests : FeatureBusTest
    {
        private const ushort Bank = 0xC105;
        private const string ScriptV1 = "CctMultiChannelFeatureScriptV1";
        private const string ScriptV2 = "CctMultiChannelFeatureScriptV2";

        private readonly Plugin _plugin = new Plugin();

        public CctMultiChannelTests()
        {
            Gear.MemoryBanks[Bank] = new byte[140];
        }

        private static CctMultiChannelViewModelData Data(FeatureViewModel model) => (CctMultiChannelViewModelData)model;

        /// <summary>
        /// Range 2700-6500 K at 4000 K, with two curves: all warm at 2700 K, all cold at 6500 K.
        /// </summary>
        private static void SetTwoCurves(CctMultiChannelViewModelData model)
        {
            model.MinCctValue.Value = 2700;
            model.MaxCctValue.Value = 6500;
            model.CctValue.Value = 4000;
            model.NumberOfActiveCurves.Value = 2;
            model.CctCurves.Parameters[1].CctCurveValueParameter.Value = 6500;
            model.CctCurves.Parameters[1].WarmPercentageParameter.Value = 0;
            model.CctCurves.Parameters[1].ColdPercentageParameter.Value = 100;
        }

        private FeatureDataHandlerBase HandlerFor(string scriptId, int version)
        {
            var handler = Handler(_plugin, scriptId, version);
            _plugin.InitializeViewModel(null, handler.Model);
            return handler;
        }

        [Fact]
        public void ReadsDefaultsAndCurvesFromTheDriver()
        {
            new byte[] { 0x0A, 0x8C, 0x19, 0x64, 0x0F, 0xA0, 117, 100, 2, 0x0A, 0x8C, 100, 0, 0x19, 0x64, 0, 100 }.CopyTo(Gear.MemoryBanks[Bank], 4);

            var read = Data(Read(HandlerFor(ScriptV1, 1)));
            var second = read.CctCurves.Parameters[1];

            Assert.Equal((2700, 6500, 4000, 117, 100, 2), (read.MinCctValue.Value, read.MaxCctValue.Value, read.CctValue.Value, (int)read.WarmEfficacy.Value, (int)read.ColdEfficacy.Value, read.NumberOfActiveCurves.Value));
            Assert.Equal((6500, 0, 100), (second.CctCurveValueParameter.Value, (int)second.WarmPercentageParameter.Value, (int)second.ColdPercentageParameter.Value));
        }

        [Fact]
        public void WritesDefaultsAndTheActiveCurvesAndReadsThemBackEqual()
        {
            var handler = HandlerFor(ScriptV2, 2);
            SetTwoCurves(Data(handler.Model));

            Write(handler);
            var read = Read(handler);

            Assert.Equal(0xFF, Gear.MemoryBanks[Bank][2]);
            Assert.True(read.EqualsViewModelFromDevice(handler.Model, true, true));
        }

        [Fact]
        public void LoadsVersion1DataIntoAVersion2ModelAndRefusesMoreCurvesThanTheModelHolds()
        {
            var v1 = (IFileDataHandler)HandlerFor(ScriptV1, 1);
            var v2 = (IFileDataHandler)HandlerFor(ScriptV2, 2);
            SetTwoCurves(Data(((FeatureDataHandlerBase)v1).Model));
            var saved = v1.GetFeatureData(true);

            var loaded = Data(v2.SetFeatureData(saved, true, true));
            SetTwoCurves(Data(((FeatureDataHandlerBase)v2).Model));
            Data(((FeatureDataHandlerBase)v2).Model).NumberOfActiveCurves.Value = 12;
            var twelve = v2.GetFeatureData(true);

            Assert.Equal((2, 30, 6500), (loaded.NumberOfActiveCurves.Value, loaded.CctCurves.Parameters.Count, loaded.CctCurves.Parameters[1].CctCurveValueParameter.Value));
            Assert.Null(v1.SetFeatureData(twelve, true, true));
        }

        [Fact]
        public void Version2HoldsThirtyCurvesAndVersion1Ten()
        {
            var v1 = Data(_plugin.GetViewModel(1));
            var v2 = Data(_plugin.GetViewModel(2));

            _plugin.InitializeViewModel(null, v1);
            _plugin.InitializeViewModel(null, v2);

            Assert.Equal((10, 10), (v1.NumberOfActiveCurves.Max, v1.CctCurves.Parameters.Count));
            Assert.Equal((30, 30), (v2.NumberOfActiveCurves.Max, v2.CctCurves.Parameters.Count));
        }

        [Fact]
        public void CurvesMustRiseAndTheirSharesStayWithin100Percent()
        {
            var model = Data(_plugin.GetViewModel(1));
            SetTwoCurves(model);
            model.UnsubscribeEvents();
            model.CctCurves.Parameters[1].CctCurveValueParameter.Value = 2700;
            model.CctCurves.Parameters[1].WarmPercentageParameter.Value = 50;
            model.CctCurves.Parameters[1].ColdPercentageParameter.Value = 60;

            model.Validate();
            var second = model.CctCurves.Parameters[1];

            Assert.Equal(ParameterStatus.Invalid, second.CctCurveValueParameter.Status);
            Assert.Equal(ParameterStatus.Invalid, second.WarmPercentageParameter.Status);
            Assert.True(model.CctCurves.Parameters[0].IsValid);
        }
    }
}
