using System;
using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface;
using FeatureCorridor;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureCorridor.FeatureCorridor;

namespace Tests.FeatureCorridor
{
    [Collection("CommunicationManager")]
    public class CorridorTests : FeatureBusTest
    {
        private const ushort FeatureBank = 0x6406;
        private const ushort CommandBank = 0x6402;
        private const string EnabledScript = "SetCorridorLevelsTimesInfo";

        private readonly Plugin _plugin = new Plugin();

        public CorridorTests()
        {
            Gear.MemoryBanks[FeatureBank] = new byte[16];
            Gear.MemoryBanks[CommandBank] = new byte[16];
        }

        /// <summary>
        /// The handler of a version 4 model set up for the device. The limits are hidden constants,
        /// so the model gets the byte range.
        /// </summary>
        private FeatureDataHandlerBase HandlerFor(string scriptId)
        {
            var handler = Handler(_plugin, scriptId, 4);
            _plugin.InitializeViewModel(new DeviceProperties(), handler.Model);
            foreach (var parameter in Data(handler.Model).Parameters.Values)
            {
                parameter.Min = 0;
                parameter.Max = 255;
            }
            return handler;
        }

        private static CorridorViewModelData Data(FeatureViewModel model) => (CorridorViewModelData)model;

        private static int[] Values(CorridorViewModelData model) => new[]
        {
            model.NormalLevel.Value, model.BackGroundLevel.Value, model.FadeTime.Value,
            model.ProlongTime.Value, model.ActivationTime.Value, model.FadeDelayTime.Value
        };

        private static void SetValues(CorridorViewModelData model, params int[] values)
        {
            var parameters = new[] { model.NormalLevel, model.BackGroundLevel, model.FadeTime, model.ProlongTime, model.ActivationTime, model.FadeDelayTime };
            for (var i = 0; i < values.Length; i++)
                parameters[i].Value = values[i];
            model.Validate();
        }

        [Fact]
        public void ReadsLevelsTimesFadeDelayAndEnabledFlag()
        {
            new byte[] { 200, 50, 3, 60, 30, 5, 1 }.CopyTo(Gear.MemoryBanks[FeatureBank], 4);

            var read = Data(Read(HandlerFor(EnabledScript)));

            Assert.Equal(new[] { 200, 50, 3, 60, 30, 5 }, Values(read));
            Assert.True(read.FeatureEnabled);
        }

        [Fact]
        public void WritesIntoTheUnlockedFeatureBankAndReadsBackEqual()
        {
            var handler = HandlerFor(EnabledScript);
            var model = Data(handler.Model);
            SetValues(model, 180, 40, 2, 90, 20, 7);
            model.FeatureEnabled = false;

            Write(handler);
            var read = Read(handler);

            Assert.Equal(0xFF, Gear.MemoryBanks[FeatureBank][2]);
            Assert.True(read.EqualsViewModelFromDevice(model, true, true));
        }

        [Fact]
        public void WritesThroughCommandEntriesWithTheLightingScript()
        {
            var handler = HandlerFor("ReadCorridorEnable");
            SetValues(Data(handler.Model), 180, 40, 2, 90, 20);

            Write(handler);

            Assert.Equal(new byte[] { 20, 4, 0 }, Gear.MemoryBanks[CommandBank].Skip(10).Take(3));
        }

        [Fact]
        public void RefusesANormalLevelOfZeroBeforeWriting()
        {
            var handler = HandlerFor(EnabledScript);
            Data(handler.Model).NormalLevel.Value = 0;

            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
        }

        [Fact]
        public void SavesAndLoadsAllItemsAndRefusesDataWithoutTheFadeDelay()
        {
            var handler = HandlerFor(EnabledScript);
            var file = (IFileDataHandler)handler;
            var errors = new List<string>();
            handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            var model = Data(handler.Model);
            model.HasEnabled = true;
            model.FeatureEnabled = false;
            SetValues(model, 180, 40, 2, 90, 20, 7);

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, true, true));
            saved.ItemData.Remove(FeatureSet.CorridorMode.FadeDelayTime);

            Assert.Equal(new[] { 180, 40, 2, 90, 20, 7 }, Values(loaded));
            Assert.False(loaded.FeatureEnabled);
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }

        [Fact]
        public void ConvertsOlderDataAndRefusesAnUnknownVersion()
        {
            var handler = HandlerFor(EnabledScript);
            var file = (IFileDataHandler)handler;
            var model = Data(handler.Model);
            model.HasEnabled = true;
            SetValues(model, 180, 40, 2, 90, 255, 7);
            var older = file.GetFeatureData(true);
            older.ItemData.Remove(FeatureSet.CorridorMode.Enabled);
            older.ItemData.Remove(FeatureSet.CorridorMode.FadeDelayTime);
            older.FeatureVersion = 3;
            var newer = file.GetFeatureData(true);
            newer.FeatureVersion = 5;

            var loaded = Data(file.SetFeatureData(older, true, true));

            Assert.Equal(new[] { 180, 40, 2, 90, 255, 0 }, Values(loaded));
            Assert.False(loaded.FeatureEnabled);
            Assert.Null(file.SetFeatureData(newer, true, true));
        }

        [Fact]
        public void RefusesAMissingOrForeignModelWhenInitializing()
        {
            Assert.Throws<ArgumentException>(() => _plugin.InitializeViewModel(new DeviceProperties(), null));
            Assert.Throws<InvalidCastException>(() => _plugin.InitializeViewModel(new DeviceProperties(), new global::FeatureComBox.FeatureComBox().GetViewModel(1)));
        }
    }
}
