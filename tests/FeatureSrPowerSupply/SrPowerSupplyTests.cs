using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureSrPowerSupply;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureSrPowerSupply.FeatureSrPowerSupply;

namespace Tests.FeatureSrPowerSupply
{
    /// <summary>
    /// The bank, addresses and read statuses are hidden; their placeholders give each its index:
    /// bank 5, the enabled flag at 3, the four settings from 6. Reading the settings asks for 3
    /// bytes and takes the fifth, under a status the script does not report, so only their write
    /// is tested here.
    /// </summary>
    [Collection("CommunicationManager")]
    public class SrPowerSupplyTests : FeatureBusTest
    {
        private const ushort Bank = 5;

        private readonly Plugin _plugin = new Plugin();

        public SrPowerSupplyTests()
        {
            Gear.MemoryBanks[Bank] = new byte[10];
        }

        private static object[] Values(SrPowerSupplyViewModelData m) =>
            new object[] { m.FeatureEnabled, m.CurrentSelect.Value, m.AutoDisable.Value, m.HeartBeat.Value, m.LastGasp.Value };

        private FeatureDataHandlerBase Handler(string scriptId, int version = 1, bool? hasSettings = true)
        {
            var handler = Handler(_plugin, scriptId, version);
            _plugin.InitializeViewModel(new DeviceProperties { HasSrPsuCurrentSelect = hasSettings, HasSrPsuAutoDisable = hasSettings,
                HasSrPsuHeartBeat = hasSettings, HasSrPsuLastGasp = true }, handler.Model);
            return handler;
        }

        [Fact]
        public void ReadsTheEnabledFlagOfTheDriver()
        {
            Gear.MemoryBanks[Bank][3] = 1;

            var read = Read(Handler(FeatureSet.SrPowerSupply.ScriptViewPowerSupplySettings));

            Assert.True(read.FeatureEnabled);
        }

        [Fact]
        public void WritesTheEnabledFlagAndTheSettingsIntoTheUnlockedBankAndReadsTheFlagBack()
        {
            var handler = Handler(FeatureSet.SrPowerSupply.ScriptUpdatePowerSupplySettings);
            var model = (SrPowerSupplyViewModelData)handler.Model;
            model.FeatureEnabled = true;
            model.CurrentSelect.Value = true;
            model.HeartBeat.Value = true;

            Write(handler);
            handler.TempModel = (SrPowerSupplyViewModelData)model.Clone();
            handler.TempModel.FeatureEnabled = false;
            Run(handler, handler.ReadEnabled);

            Assert.Equal(new byte[] { 0xFF, 1, 0, 0, 1, 0, 1, 0 }, Gear.MemoryBanks[Bank].Skip(2).Take(8).ToArray());
            Assert.True(handler.TempModel.FeatureEnabled);
        }

        [Fact]
        public void SwitchesTheInterfaceBusPowerOnBeforeTheSupplyIsDisabled()
        {
            var handler = Handler(FeatureSet.SrPowerSupply.ScriptViewPowerSupplySettings);
            Gear.MemoryBanks[Bank][3] = 1;
            Bus.Powered = false;

            Run(handler, handler.WriteEnabled);

            Assert.True(Bus.Powered);
            Assert.Equal(0, Gear.MemoryBanks[Bank][3]);
        }

        [Fact]
        public void SavesAndLoadsTheEnabledFlagAndTheSettingsAndRefusesDataWithoutTheFlag()
        {
            var handler = Handler(FeatureSet.SrPowerSupply.ScriptUpdatePowerSupplySettings);
            var file = (IFileDataHandler)handler;
            var model = (SrPowerSupplyViewModelData)handler.Model;
            var errors = new List<string>();
            handler.ErrorMessage += (s, e) => errors.Add(e.Message);
            model.FeatureEnabled = true;
            model.AutoDisable.Value = true;
            model.LastGasp.Value = true;

            var saved = file.GetFeatureData(true);
            model.AutoDisable.Value = false;
            model.LastGasp.Value = false;
            var loaded = (SrPowerSupplyViewModelData)file.SetFeatureData(saved, true, true);
            saved.ItemData.Remove(FeatureSet.SrPowerSupply.Enabled);

            Assert.Equal(new object[] { true, false, true, false, true }, Values(loaded));
            Assert.Null(file.SetFeatureData(saved, true, true));
            Assert.Single(errors);
        }

        [Fact]
        public void SavesOnlyTheSettingsTheDeviceHas()
        {
            var handler = Handler(FeatureSet.SrPowerSupply.ScriptUpdatePowerSupplySettings, hasSettings: false);

            var saved = ((IFileDataHandler)handler).GetFeatureData(true);

            Assert.Equal(new[] { FeatureSet.SrPowerSupply.Enabled, FeatureSet.SrPowerSupply.SrPsuLastGasp }, saved.ItemData.Keys);
        }

        [Fact]
        public void LoadsAVersionZeroFileWithTheNewSettingsOn()
        {
            var older = Handler(FeatureSet.SrPowerSupply.ScriptUpdatePowerSupplySettings, 0);
            older.Model.FeatureEnabled = true;
            var data = ((IFileDataHandler)older).GetFeatureData(true);
            Assert.Equal(new[] { FeatureSet.SrPowerSupply.Enabled }, data.ItemData.Keys);

            var loaded = (SrPowerSupplyViewModelData)((IFileDataHandler)Handler(FeatureSet.SrPowerSupply.ScriptUpdatePowerSupplySettings)).SetFeatureData(data, true, true);

            Assert.Equal(new object[] { true, true, true, true, true }, Values(loaded));
        }

        /// <summary>
        /// Going down to version 0 drops the settings, so it is allowed only for a disabled
        /// feature; versions above 1 are not known.
        /// </summary>
        [Theory]
        [InlineData(1, 0, false, true)]
        [InlineData(1, 0, true, false)]
        [InlineData(2, 1, true, false)]
        public void ConvertsOnlyBetweenTheKnownVersions(int fileVersion, int modelVersion, bool enabled, bool loads)
        {
            var saving = Handler(FeatureSet.SrPowerSupply.ScriptUpdatePowerSupplySettings);
            saving.Model.FeatureEnabled = enabled;
            var data = ((IFileDataHandler)saving).GetFeatureData(true);
            data.FeatureVersion = fileVersion;
            var loading = Handler(FeatureSet.SrPowerSupply.ScriptUpdatePowerSupplySettings, modelVersion);
            var errors = new List<string>();
            loading.ErrorMessage += (s, e) => errors.Add(e.Message);

            var loaded = ((IFileDataHandler)loading).SetFeatureData(data, true, true);

            Assert.Equal(loads, loaded != null);
            Assert.Equal(loads ? 0 : 1, errors.Count);
        }
    }
}
