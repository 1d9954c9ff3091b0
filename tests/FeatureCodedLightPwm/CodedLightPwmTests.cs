using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FeatureCodedLightPwm;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureCodedLightPwm.FeatureCodedLightPwm;

namespace Tests.FeatureCodedLightPwm
{
    /// <summary>
    /// The banks, addresses and limits come from the part's hidden lookup, which gives back the
    /// number asked for: configuration bank 24 (calibrated current at 27, reference voltage at
    /// 28), offset banks 25 and 26.
    /// </summary>
    [Collection("CommunicationManager")]
    public class CodedLightPwmTests : FeatureBusTest
    {
        private const string ScriptId = "FeatureId_CodedLightPwm";

        private readonly Plugin _plugin = new Plugin();

        public CodedLightPwmTests()
        {
            Gear.MemoryBanks[24] = new byte[32];
            Gear.MemoryBanks[25] = new byte[256];
            Gear.MemoryBanks[26] = new byte[256];
        }

        private static CodedLightPwmViewModelData Data(FeatureViewModel model) => (CodedLightPwmViewModelData)model;

        [Fact]
        public void ReadsDutyCyclesCalibrationAndOffsetsFromTheDriver()
        {
            var configuration = Gear.MemoryBanks[24];
            configuration[5] = 5;
            configuration[22] = 0x01;
            configuration[23] = 0x11;
            new byte[] { 0x01, 0x02, 0x03 }.CopyTo(configuration, 27);
            // 10 %: the first offset set at 4; 100 %: the fifth set at 204 + 40.
            new byte[] { 0, 1, 0xFF, 0xFE, 0, 3 }.CopyTo(Gear.MemoryBanks[25], 4);
            new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 0xFF, 0xC1 }.CopyTo(Gear.MemoryBanks[26], 244);

            var read = Data(Read(Handler(_plugin, ScriptId)));

            Assert.Equal((5, 0x111, 0x0102, 0x0203), (read.DutyCycle10Percent.Value, read.DutyCycle100Percent.Value, read.CalibratedLedCurrent.Value, read.ReferenceVoltage.Value));
            var first = read.Offset10Percent.Parameters[0];
            Assert.Equal((1, -2, 3), (first.MinusOne.Value, first.MinusH.Value, first.Zero.Value));
            Assert.Equal(-63, read.Offset100Percent.Parameters[4].PlusOne.Value);
            Assert.Equal(5, read.Offset60Percent.Parameters.Count);
        }

        [Fact]
        public void AnOffsetOutOfRangeStopsTheWriteAndLocksTheBankAgain()
        {
            // The hidden limits make 32 the highest offset and 33 the lowest, so the zeros of a new
            // offset set are out of range and the write throws at its first buffer.
            var script = _plugin.GetScript(ScriptId, Manager);
            var offset = Activator.CreateInstance(script.GetType().Assembly.GetType("FeatureCodedLightPwm.CodedLightBuffers"),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { (byte)10 }, null);
            var offsets = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(offset.GetType()));
            offsets.Add(offset);
            var write = script.GetType().GetMethod("QueueOffsetWrite", BindingFlags.NonPublic | BindingFlags.Instance);

            var error = Assert.Throws<TargetInvocationException>(() => write.Invoke(script, new object[] { offsets, Node }));

            Assert.IsType<ArgumentException>(error.InnerException);
            WaitFor(() => Gear.MemoryBanks[25][2] == 255);
        }

        [Fact]
        public void SavesAndLoadsTheValuesAndRefusesDataWithoutTheOffsets()
        {
            var handler = Handler(_plugin, ScriptId);
            var file = (IFileDataHandler)handler;
            var model = Data(handler.Model);
            foreach (var dutyCycle in model.Parameters.Where(p => p.Value is Parameter<ushort>).Select(p => (Parameter<ushort>)p.Value))
                dutyCycle.Value = 20;
            model.DutyCycle50Percent.Value = 11;
            model.Offset30Percent.Parameters[2].PlusH.Value = -40;
            model.Validate();

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, false, true));
            saved.ItemData.Remove(FeatureSet.CodedLightPwm.PwmOffsets30Percent);

            Assert.Equal((11, -40), (loaded.DutyCycle50Percent.Value, loaded.Offset30Percent.Parameters[2].PlusH.Value));
            Assert.True(loaded.EqualsViewModelFromDevice(model, true, true));
            Assert.Null(file.SetFeatureData(saved, false, true));
        }
    }
}
