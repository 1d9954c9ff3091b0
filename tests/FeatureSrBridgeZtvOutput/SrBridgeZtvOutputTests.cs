using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.DataHandler;
using FeatureSrBridgeZtvOutput;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureSrBridgeZtvOutput.FeatureSrBridgeZtvOutput;

namespace Tests.FeatureSrBridgeZtvOutput
{
    [Collection("CommunicationManager")]
    public class SrBridgeZtvOutputTests : FeatureBusTest
    {
        private const ushort Bank = 0x9E00;
        private const byte UserDefined = 0xFF;

        private readonly FeatureDataHandlerBase _handler;

        public SrBridgeZtvOutputTests()
        {
            Gear.MemoryBanks[Bank] = new byte[43];
            _handler = Handler(new Plugin(), FeatureSet.SrBridgeZtvOutput.ScriptId);
        }

        private SrBridgeZtvOutputViewModelData Model => (SrBridgeZtvOutputViewModelData)_handler.Model;

        /// <summary>
        /// Nineteen rising points: dim level 5, 10, ... 95 and 0.2, 0.7, ... 9.2 V, as dim level and voltage bytes.
        /// </summary>
        private static readonly byte[] Rising = Enumerable.Range(0, 19).SelectMany(i => new[] { (byte)(5 * i + 5), (byte)(5 * i + 2) }).ToArray();

        private static void SetCurve(SrBridgeZtvOutputViewModelData model, byte selection, byte[] points)
        {
            model.ZtvCurveSelection.Value = selection;
            model.UserSpecifiedCurves.Parameters.Clear();
            for (var i = 0; i < points.Length; i += 2)
                model.UserSpecifiedCurves.Parameters.Add(new UserSpecifiedCurve(points[i], points[i + 1]));
        }

        private static byte[] Points(SrBridgeZtvOutputViewModelData model) =>
            model.UserSpecifiedCurves.Parameters.SelectMany(p => new[] { p.DimLevel.Value, p.OutputVoltage.Value }).ToArray();

        [Fact]
        public void ReadsTheCurveSelectionAndTheNineteenPointsOfTheDriver()
        {
            Gear.MemoryBanks[Bank][4] = UserDefined;
            Rising.CopyTo(Gear.MemoryBanks[Bank], 5);

            var read = (SrBridgeZtvOutputViewModelData)Read(_handler);

            Assert.Equal(UserDefined, read.ZtvCurveSelection.Value);
            Assert.Equal(Rising, Points(read));
        }

        [Fact]
        public void WritesAUserDefinedCurveIntoTheUnlockedBankAndReadsItBackEqual()
        {
            SetCurve(Model, UserDefined, Rising);

            Write(_handler);
            var read = Read(_handler);

            Assert.Equal(new byte[] { 0xFF, UserDefined }, new[] { Gear.MemoryBanks[Bank][2], Gear.MemoryBanks[Bank][4] });
            Assert.Equal(Rising, Gear.MemoryBanks[Bank].Skip(5).ToArray());
            Assert.True(read.EqualsViewModelFromDevice(Model, true, true));
        }

        [Fact]
        public void WritesOnlyTheSelectionForAPresetCurve()
        {
            Rising.CopyTo(Gear.MemoryBanks[Bank], 5);
            SetCurve(Model, 3, new byte[] { 50, 50 });

            Write(_handler);

            Assert.Equal(3, Gear.MemoryBanks[Bank][4]);
            Assert.Equal(Rising, Gear.MemoryBanks[Bank].Skip(5).ToArray());
        }

        [Fact]
        public void SavesAndLoadsTheSelectionAndTheCurveAndRefusesDataWithoutTheCurve()
        {
            var file = (IFileDataHandler)_handler;
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            SetCurve(Model, UserDefined, new byte[] { 10, 0, 40, 35, 100, 100 });

            var saved = file.GetFeatureData(true);
            var loaded = (SrBridgeZtvOutputViewModelData)file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.SrBridgeZtvOutput.UserSpecifiedCurves);

            Assert.Equal(UserDefined, loaded.ZtvCurveSelection.Value);
            Assert.Equal(new byte[] { 10, 0, 40, 35, 100, 100 }, Points(loaded));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }

        /// <summary>
        /// A user defined curve must rise in both dim level and voltage and hold one to nineteen
        /// points; the selection must be one offered. A faulty model is not saved.
        /// </summary>
        [Theory]
        [InlineData(UserDefined, new byte[] { 10, 0, 40, 35, 100, 100 }, true)]
        [InlineData(3, new byte[] { 40, 35, 10, 0 }, true)]
        [InlineData(UserDefined, new byte[] { 40, 35, 10, 50 }, false)]
        [InlineData(UserDefined, new byte[] { 10, 35, 40, 35 }, false)]
        [InlineData(UserDefined, new byte[0], false)]
        [InlineData(2, new byte[] { 10, 0, 40, 35 }, false)]
        public void SavesOnlyACurveThatRises(byte selection, byte[] points, bool valid)
        {
            var errors = new List<string>();
            _handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            SetCurve(Model, selection, points);

            var saved = ((IFileDataHandler)_handler).GetFeatureData(true);

            Assert.Equal(valid, Model.IsValid);
            Assert.Equal(valid ? 2 : 0, saved.ItemData.Count);
            Assert.Equal(valid ? 0 : 1, errors.Count);
        }

        [Fact]
        public void FlagsACurveOfMoreThanNineteenPoints()
        {
            SetCurve(Model, UserDefined, Rising.Concat(new byte[] { 100, 100 }).ToArray());

            Assert.False(Model.IsValid);
        }
    }
}
