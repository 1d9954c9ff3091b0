using System.Collections.Generic;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeaturesHandler.DataHandler;
using FeaturesHandler.ViewModel;
using Utility;
using Xunit;

namespace Tests.FeaturesHandler
{
    /// <summary>
    /// Each feature the features handler implements itself saves its view model as feature data
    /// and loads it back into a fresh view model.
    /// </summary>
    public class SaveLoadTests
    {
        // A loaded model is a clone, which is of the feature's data class.
        private static T SaveAndLoad<T>(IFileDataHandler saving, IFileDataHandler loading) where T : FeatureViewModel
        {
            var model = ((FeatureDataHandlerBase)saving).Model;
            model.Validate();
            Assert.True(model.IsValid, string.Join(", ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(model.Parameters.Values, p => !p.IsValid), p => p.Name)));
            var data = saving.GetFeatureData(true);
            Assert.NotNull(data);
            var loaded = loading.SetFeatureData(data, true, true);
            Assert.NotNull(loaded);
            return Assert.IsAssignableFrom<T>(loaded);
        }

        [Fact]
        public void ActiLumeGeneral()
        {
            ActiLumeGeneralViewModel Model() => new ActiLumeGeneralViewModel(FeatureSet.ActiLumeGeneral.FeatureId, "General", true);
            var saved = Model();
            saved.FadeTime.Value = saved.FadeTime.Max;
            saved.SendHvacMessages.Value = !saved.SendHvacMessages.Value;

            var loaded = SaveAndLoad<ActiLumeGeneralViewModelData>(new ActiLumeGeneralDataHandler(saved), new ActiLumeGeneralDataHandler(Model()));

            Assert.Equal((saved.FadeTime.Value, saved.SendHvacMessages.Value), (loaded.FadeTime.Value, loaded.SendHvacMessages.Value));
        }

        [Fact]
        public void ActiLumeMode()
        {
            ActiLumeModeViewModel Model() => new ActiLumeModeViewModel(FeatureSet.ActiLumeMode.FeatureId, "Mode", 1, true, 1, 1);
            var saved = Model();
            saved.HoldTimer.Value = saved.HoldTimer.Max;
            saved.GroupData.Parameters[0].DaylightOffset.Value = 4; // no offset is refused

            var loaded = SaveAndLoad<ActiLumeModeViewModelData>(new ActiLumeModeDataHandler(saved), new ActiLumeModeDataHandler(Model()));

            Assert.Equal(saved.HoldTimer.Value, loaded.HoldTimer.Value);
        }

        [Fact]
        public void ActiLumeScene()
        {
            ActiLumeSceneViewModel Model() => new ActiLumeSceneViewModel(FeatureSet.ActiLumeScene.FeatureId, "Scene", 1, true, 1, 1);
            var saved = Model();
            saved.GroupData.Parameters[0].DimLevel.Value = 40;

            var loaded = SaveAndLoad<ActiLumeSceneViewModelData>(new ActiLumeSceneDataHandler(saved), new ActiLumeSceneDataHandler(Model()));

            Assert.Equal(40, loaded.GroupData.Parameters[0].DimLevel.Value);
        }

        [Fact]
        public void ActiLumeWirelessGeneral()
        {
            ActiLumeWirelessGeneralViewModel Model() => new ActiLumeWirelessGeneralViewModel(FeatureSet.ActiLumeWirelessGeneral.FeatureId, "General", new List<int> { 1, 2 });
            var saved = Model();
            saved.IrChannel.Value = saved.IrChannel.Max;

            var loaded = SaveAndLoad<ActiLumeWirelessGeneralViewModelData>(new ActiLumeWirelessGeneralDataHandler(saved), new ActiLumeWirelessGeneralDataHandler(Model()));

            Assert.Equal(saved.IrChannel.Value, loaded.IrChannel.Value);
        }

        [Fact]
        public void ActiLumeWirelessMode()
        {
            ActiLumeWirelessModeViewModel Model() => new ActiLumeWirelessModeViewModel(FeatureSet.ActiLumeWirelessMode.FeatureId, "Mode", 1, 1, 1);
            var saved = Model();
            saved.HoldTimer.Value = saved.HoldTimer.Max;

            var loaded = SaveAndLoad<ActiLumeWirelessModeViewModelData>(new ActiLumeWirelessModeDataHandler(saved), new ActiLumeWirelessModeDataHandler(Model()));

            Assert.Equal(saved.HoldTimer.Value, loaded.HoldTimer.Value);
        }

        [Fact]
        public void ActiLumeWiredGeneral()
        {
            ActiLumeWiredGeneralViewModel Model() => new ActiLumeWiredGeneralViewModel(FeatureSet.ActiLumeWiredGeneral.FeatureId, "General", new List<int> { 1, 2 });
            var saved = Model();
            saved.LocalPresenceSensing.Value = !saved.LocalPresenceSensing.Value;

            var loaded = SaveAndLoad<ActiLumeWiredGeneralViewModelData>(new ActiLumeWiredGeneralDataHandler(saved), new ActiLumeWiredGeneralDataHandler(Model()));

            Assert.Equal(saved.LocalPresenceSensing.Value, loaded.LocalPresenceSensing.Value);
        }

        [Fact]
        public void ActiLumeWiredMode()
        {
            var device = new TestDevice(null);
            ActiLumeWiredModeViewModel Model() => new ActiLumeWiredModeViewModel(FeatureSet.ActiLumeWiredMode.FeatureId, "Mode", 1, 16, true, 1, 1);
            var saved = Model();
            saved.HoldTimer.Value = 7;
            saved.GraceFading.Value = !saved.GraceFading.Value;
            saved.GroupData.Parameters[0].DaylightOffset.Value = 4; // no offset is refused

            var loaded = SaveAndLoad<ActiLumeWiredModeViewModelData>(new ActiLumeWiredModeDataHandler(saved, device), new ActiLumeWiredModeDataHandler(Model(), device));

            Assert.Equal((7, saved.GraceFading.Value), (loaded.HoldTimer.Value, loaded.GraceFading.Value));
        }

        [Fact]
        public void ActiLumeWiredScene()
        {
            ActiLumeWiredSceneViewModel Model() => new ActiLumeWiredSceneViewModel(FeatureSet.ActiLumeWiredScene.FeatureId, "Scene", 1, true, 1, 1);
            var saved = Model();
            saved.GroupData.Parameters[0].DimLevel.Value = 40;

            var loaded = SaveAndLoad<ActiLumeWiredSceneViewModelData>(new ActiLumeWiredSceneDataHandler(saved), new ActiLumeWiredSceneDataHandler(Model()));

            Assert.Equal(40, loaded.GroupData.Parameters[0].DimLevel.Value);
        }

        [Fact]
        public void MtpOutdoor()
        {
            MTPOutdoorViewModel Model() => new MTPOutdoorViewModel(FeatureSet.MtpOutdoor.FeatureId, "MTP");
            var saved = Model();
            saved.Schedule.TempStartDim.Value = saved.Schedule.TempStartDim.Max;

            var loaded = SaveAndLoad<MTPOutdoorViewModelData>(new MtpOutdoorDataHandler(saved), new MtpOutdoorDataHandler(Model()));

            Assert.Equal(saved.Schedule.TempStartDim.Value, loaded.Schedule.TempStartDim.Value);
        }

        [Fact]
        public void MtpLite()
        {
            MTPLiteViewModel Model() => new MTPLiteViewModel(FeatureSet.MtpLite.FeatureId, "MTP lite");

            SaveAndLoad<MTPLiteViewModelData>(new MtpLiteDataHandler(Model()), new MtpLiteDataHandler(Model()));
        }

        [Fact]
        public void NtcOnLedSetThroughTheIndoorProtectionHandler()
        {
            var plugin = new global::FeatureMtpIndoor.FeatureMtpIndoor();
            NtcOnLedSetViewModel Model()
            {
                // The resistance limits come from the device (here its defaults).
                var model = new NtcOnLedSetViewModel(FeatureSet.NtcOnLedSet.FeatureId, "NTC");
                NtcOnLedSetPropertyMapper.ApplyDeviceProperties(new DeviceLayerInterface.DeviceProperties(), model);
                return model;
            }
            IFileDataHandler Handler(NtcOnLedSetViewModel model) => (IFileDataHandler)plugin.GetDataHandler(model, FeatureSet.NtcOnLedSet, null);
            var saved = Model();
            saved.DimLevel.Value = saved.DimLevel.Min + 1;
            saved.ResistanceStopDim.Value = saved.ResistanceStopDim.Min + 100;

            var loaded = SaveAndLoad<NtcOnLedSetViewModelData>(Handler(saved), Handler(Model()));

            Assert.Equal((saved.DimLevel.Value, saved.ResistanceStopDim.Value), (loaded.DimLevel.Value, loaded.ResistanceStopDim.Value));
        }

        [Fact]
        public void FactoryLink()
        {
            FactoryLinkViewModel Model() => new FactoryLinkViewModel(FeatureSet.CalmeVio.FeatureId, "Factory link");
            var saved = Model();
            // A luminaire must be one the factory link knows.
            saved.Luminaires.Add(System.Tuple.Create("Street 12", "2"));
            saved.Luminaire.Value = "Street 12";
            saved.LuminaireVersion.Value = "2";

            var loaded = SaveAndLoad<FactoryLinkViewModelData>(new FactoryLinkDataHandler(saved), new FactoryLinkDataHandler(Model()));

            Assert.Equal(("Street 12", "2"), (loaded.Luminaire.Value, loaded.LuminaireVersion.Value));
        }
    }
}
