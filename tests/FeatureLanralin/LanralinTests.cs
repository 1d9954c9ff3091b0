using System;
using System.Collections.Generic;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureLanralin;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureLanralin.FeatureLanralin;

namespace Tests.FeatureLanralin
{
    [Collection("CommunicationManager")]
    public class LanralinTests : FeatureBusTest
    {
        private const ushort ValueBank = 52999;
        private const ushort IndicatorBank = 52074;
        private const ushort PwmBank = 53000;

        private readonly Plugin _plugin = new Plugin();

        public LanralinTests()
        {
            Gear.MemoryBanks[ValueBank] = new byte[16];
            Gear.MemoryBanks[IndicatorBank] = new byte[16];
            Gear.MemoryBanks[PwmBank] = new byte[16];
        }

        /// <summary>
        /// A driver whose enabling mode makes the feature switchable, with its current limits.
        /// </summary>
        private FeatureDataHandlerBase HandlerFor(string scriptId, int version = 1)
        {
            var handler = Handler(_plugin, scriptId, version);
            _plugin.InitializeViewModel(new DeviceProperties
            {
                LanralinEnablingMode = LanralinEnablingMode.LanralinOn,
                LanralinMinCurrent = 100,
                LanralinMaxCurrent = 1000
            }, handler.Model);
            return handler;
        }

        private static LanralinViewModelData Data(FeatureViewModel model) => (LanralinViewModelData)model;

        [Fact]
        public void ReadsEnabledFlagAndCurrentFromTheDriver()
        {
            Gear.MemoryBanks[IndicatorBank][5] = 0x01;
            Gear.MemoryBanks[IndicatorBank][6] = 0x2C;
            Gear.MemoryBanks[IndicatorBank][14] = 0x01;

            var read = Data(Read(HandlerFor(Plugin.ScriptIdSetLanralin)));

            Assert.True(read.FeatureEnabled);
            Assert.Equal(300, read.LanralinValue.Value);
        }

        [Theory]
        [InlineData(Plugin.ScriptIdGetLanralin, ValueBank)]
        [InlineData(Plugin.ScriptIdGetLanralinPwm, ValueBank)]
        [InlineData(Plugin.ScriptIdSetLanralin, IndicatorBank)]
        public void WritesTheCurrentIntoAnUnlockedBankLocksItAgainAndReadsItBackEqual(string scriptId, ushort bank)
        {
            var handler = HandlerFor(scriptId);
            var model = Data(handler.Model);
            model.FeatureEnabled = true;
            model.LanralinValue.Value = 500;

            Write(handler);
            var read = Read(handler);

            Assert.Equal(0xFF, Gear.MemoryBanks[bank][2]);
            Assert.True(read.EqualsViewModelFromDevice(model, true, true));
        }

        [Fact]
        public void WritesAndReadsBackThePwmWidthAndItsEnableFlagWhileTheModelKeepsItsPeriod()
        {
            var handler = HandlerFor(Plugin.ScriptIdSetLanralinPwm, 5);
            var model = Data(handler.Model);
            model.PwmEnabled = true;
            model.FeatureEnabled = true;
            model.LanralinValue.Value = 500;
            model.PwmWidth = 0x123;

            Write(handler);
            var read = Data(Read(handler));

            Assert.Equal(new byte[] { 0x00, 0x00, 0x23, 0x00, 0x00, 0x11 }, new ArraySegment<byte>(Gear.MemoryBanks[PwmBank], 4, 6));
            Assert.Equal((true, 500, 0x123, true, 0), (read.FeatureEnabled, read.LanralinValue.Value, read.PwmWidth, read.PwmEnabled, read.PwmPeriod));
            Assert.Equal(4000, model.PwmPeriod);
        }

        [Fact]
        public void SavesAndLoadsEnabledFlagAndCurrentAndRefusesDataWithoutTheCurrent()
        {
            var handler = HandlerFor(Plugin.ScriptIdSetLanralin);
            var file = (IFileDataHandler)handler;
            Data(handler.Model).FeatureEnabled = true;
            Data(handler.Model).LanralinValue.Value = 700;
            handler.Model.Validate();
            var errors = new List<string>();
            handler.ErrorMessage += (s, e) => errors.Add(e.Message);

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, true, true));
            saved.ItemData.Remove(FeatureSet.Lanralin.Value);

            Assert.Equal((true, true, 700), (loaded.FeatureEnabled, loaded.PwmEnabled, loaded.LanralinValue.Value));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }

        [Fact]
        public void TakesCurrentLimitsAndPwmPointsFromTheDevice()
        {
            var model = Data(_plugin.GetViewModel(5));

            _plugin.InitializeViewModel(new DeviceProperties
            {
                LanralinEnablingMode = LanralinEnablingMode.LanralinOff,
                LanralinMinCurrent = 50,
                LanralinMaxCurrent = 900,
                LanralinPwmNumberOfPoints = 3,
                LanralinPwmCurrentPoint1 = 100, LanralinPwmPulseWidthPoint1 = 1000,
                LanralinPwmCurrentPoint2 = 250, LanralinPwmPulseWidthPoint2 = 2500,
                LanralinPwmCurrentPoint4 = 700, LanralinPwmPulseWidthPoint4 = 7000
            }, model);

            Assert.False(model.HasEnabled);
            Assert.Equal(new[] { 100, 250, 700 }, model.LanralinValues);
            Assert.Equal((100, 700), (model.LanralinValue.Min, model.LanralinValue.Max));
            Assert.Throws<ArgumentException>(() => _plugin.InitializeViewModel(null, null));
            Assert.Throws<InvalidCastException>(() => _plugin.InitializeViewModel(null, new global::FeatureCct.FeatureCct().GetViewModel(1)));
        }

        [Fact]
        public void APwmModelTakesTheWidthBetweenItsPointsAndWarnsOfAnotherPeriod()
        {
            var model = Data(_plugin.GetViewModel(5));
            model.NumberOfPoints = 2;
            model.LanralinValues = new List<int> { 100, 200 };
            model.PwmWidthValues = new List<int> { 1000, 2000 };
            model.LanralinValue.Max = 1000;

            model.LanralinValue.Value = 150;
            var width = model.PwmWidth;
            model.Validate();
            var status = model.LanralinValue.Status;
            model.PwmPeriod = 3000;
            model.Validate();

            Assert.Equal(1500, width);
            Assert.Equal(ParameterStatus.Valid, status);
            Assert.Equal(ParameterStatus.Warning, model.LanralinValue.Status);
        }
    }
}
