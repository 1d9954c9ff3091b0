using System.Collections.Generic;
using System.Linq;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureFieldTaskTuning;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureOccupancyDaylight;
using FeaturesHandler;
using FeaturesHandler.DataHandler;
using FeaturesHandler.MasterFeatureHandler;
using FeaturesHandler.ViewModel;
using Utility;
using Xunit;
using FieldTaskTuning = FeatureFieldTaskTuning.FeatureFieldTaskTuning;
using OccupancyDaylight = FeatureOccupancyDaylight.FeatureOccupancyDaylight;

namespace Tests.FeaturesHandler
{
    /// <summary>
    /// Occupancy/daylight and field task tuning joined as one feature: one facade over both
    /// handlers, one view model over both models that keeps their levels in order (background
    /// light at most eco level at most task tuning; the eco level's limits are hidden numbers, so
    /// the task tuning is the one set out of order).
    /// </summary>
    [Collection("CommunicationManager")]
    public class FttOsdhTests : FeaturesHandlerBusTest
    {
        private const ushort DevConfig = 0x6430;
        private const ushort SysConfig = 0x6431;
        private const ushort TaskTuning = 0xCC;

        private readonly FeatureDataHandlerBase _occupancy;
        private readonly FeatureDataHandlerBase _tuning;
        private readonly FttOsDhViewModel _model;
        private readonly MasterFeatureHandlerBase _master = new MasterFeatureHandlerBase();

        public FttOsdhTests()
        {
            Gear.MemoryBanks[DevConfig] = new byte[16];
            Gear.MemoryBanks[SysConfig] = new byte[16];
            Gear.MemoryBanks[TaskTuning] = new byte[8];
            var occupancyPlugin = new OccupancyDaylight();
            _occupancy = occupancyPlugin.GetDataHandler(occupancyPlugin.GetViewModel(3));
            occupancyPlugin.InitializeViewModel(new DeviceProperties(), _occupancy.Model);
            var tuningPlugin = new FieldTaskTuning();
            _tuning = tuningPlugin.GetDataHandler(tuningPlugin.GetViewModel(1));
            var scripts = new List<IScriptDataHandler>
            {
                Past(_occupancy, occupancyPlugin.GetScript(OccupancyDaylight.ModeAndEcoLevelScriptId, Manager)),
                Past(_tuning, tuningPlugin.GetScript(FeatureSet.FieldTaskTuning.FieldTaskTuningValue, Manager))
            };
            _model = new FttOsDhViewModel(new List<FeatureViewModel> { _occupancy.Model, _tuning.Model }, FeatureSet.FttOsdh.FeatureId, "FttOsdh");
            var facade = new FeatureDataHandlerFacade(FeatureSet.FttOsdh.FeatureId, scripts,
                new List<IFileDataHandler> { (IFileDataHandler)_occupancy, (IFileDataHandler)_tuning }, new LicenseManager());
            _master.AddFeatureInfo(new FeatureInfo(facade, FeatureSet.FttOsdh, _model, 1));
        }

        [Fact]
        public void SelectsTheJoinedFeatureForWritingBothFeatures()
        {
            var toWrite = new List<IFeatureSettings>
            {
                new FeatureSettings(FeatureSet.OccupancyDaylight.FeatureId, 3), new FeatureSettings(FeatureSet.FieldTaskTuning.FeatureId, 2)
            };

            WriteFeatureSelector.AdjustFeatureSettings(toWrite);

            Assert.True(toWrite.Contains(new FeatureInfo(null, FeatureSet.FttOsdh, _model, 2).FeatureSettings));
        }

        private IScriptDataHandler Past(FeatureDataHandlerBase handler, global::FeatureGenerics.Interfaces.IFeatureScript script)
        {
            var past = new PastLicenceCheck(handler) { Script = script };
            past.ReadNode = past.WriteNode = Node;
            return past;
        }

        private OccupancyDaylightViewModelData Occupancy => (OccupancyDaylightViewModelData)_occupancy.Model;
        private FieldTaskTuningViewModelData Tuning => (FieldTaskTuningViewModelData)_tuning.Model;

        private void SetLevels(int background, int eco, int tuning)
        {
            Occupancy.HoldTime.Value = 4;
            Occupancy.ProlongTime.Value = 3;
            Occupancy.GraceFading.Value = 6;
            Occupancy.BackgroundLightLevel.Value = background;
            Occupancy.OccupancyMode.Value = 1;
            Occupancy.EcoLevel.Value = (byte)eco;
            Tuning.FieldTaskTuningValue.Value = tuning;
        }

        [Fact]
        public void WritesBothFeaturesAsOneAndReadsThemBack()
        {
            SetLevels(8, 9, 65);

            var written = Handle(_master, ReadWriteStatus.Write).ResultEventArgs;
            Occupancy.HoldTime.Value = 1;
            Tuning.FieldTaskTuningValue.Value = 10;
            var read = Handle(_master, ReadWriteStatus.Read).ResultEventArgs;

            Assert.Equal(Success.OK, written.Single().Success);
            Assert.Equal(Success.OK, read.Single().Success);
            Assert.Equal(new byte[] { 4, 3, 6 }, Gear.MemoryBanks[DevConfig].Skip(3).Take(3));
            Assert.Equal(65, Gear.MemoryBanks[TaskTuning][3]);
            Assert.Equal((4, 65), (Occupancy.HoldTime.Value, Tuning.FieldTaskTuningValue.Value));
        }

        [Fact]
        public void PutsATaskTuningBelowTheEcoLevelBackInOrderAtOnce()
        {
            SetLevels(8, 9, 65);

            Tuning.FieldTaskTuningValue.Value = 5;

            Assert.Equal(Tuning.FieldTaskTuningValue.Max, Tuning.FieldTaskTuningValue.Value);
            Assert.Equal(Occupancy.BackgroundLightLevel.Min, Occupancy.BackgroundLightLevel.Value);
            Assert.InRange(Occupancy.EcoLevel.Value, Occupancy.BackgroundLightLevel.Value, Tuning.FieldTaskTuningValue.Value);
        }

        [Fact]
        public void WarnsOfAnEcoLevelAboveTheTaskTuning()
        {
            // The rule is called by itself: in a subscribed model each status it sets starts the
            // part's own re-validation, which sets the status back.
            _model.UnsubscribeEvents();
            Occupancy.UnsubscribeEvents();
            Tuning.UnsubscribeEvents();
            SetLevels(8, 10, 5);
            Occupancy.FeatureEnabled = true; // only an enabled feature is warned of

            OccupancyDaylightSynchronizer.SynchronizeOccupancyDaylight(_model);

            Assert.Equal((ParameterStatus.Warning, ParameterStatus.Warning), (Occupancy.EcoLevel.Status, Tuning.FieldTaskTuningValue.Status));
        }
    }
}
