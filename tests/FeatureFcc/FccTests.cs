using System;
using System.Linq;
using CommLayer;
using DeviceLayerInterface;
using FeatureFcc;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Tests.Features;
using Utility;
using Xunit;
using Plugin = FeatureFcc.FeatureFcc;

namespace Tests.FeatureFcc
{
    /// <summary>
    /// The FCC test-mode values sit in bank 0xC8: flag at 5, test id at 2, channel at 9, transmit
    /// power at 10, light level at 11 and their checksum at 12.
    /// </summary>
    [Collection("CommunicationManager")]
    public class FccTests : FeatureBusTest
    {
        private const ushort Bank = FccViewModelData.FMB_FCC_TEST_MODE;
        private const string ScriptId = "FccSetupScriptId";

        /// <summary>
        /// The plug-in with the user's privileges handed to its data handler, as the features handler does.
        /// </summary>
        private sealed class WithPrivileges : IFeaturePlugin
        {
            private readonly Plugin _plugin = new Plugin();
            private readonly PrivilegesData _privileges;

            public WithPrivileges(PrivilegesData privileges) => _privileges = privileges;

            public string FeatureId => _plugin.FeatureId;
            public FeatureScript GetScript(string scriptId, ICommunicationManager commManager) => _plugin.GetScript(scriptId, commManager);
            public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null) => _plugin.GetViewModel(featureVersion);
            public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null) { }
            public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null) =>
                _plugin.GetDataHandler(viewModel, featureSet, _privileges);
        }

        public FccTests()
        {
            Gear.MemoryBanks[Bank] = new byte[16];
        }

        private static FccViewModelData Data(FeatureViewModel model) => (FccViewModelData)model;

        private FeatureDataHandlerBase SwitchableHandler(PrivilegesData privileges = null)
        {
            var handler = Handler(new WithPrivileges(privileges), ScriptId);
            handler.Model.HasEnabled = true;
            return handler;
        }

        [Fact]
        public void ReadsTheFlagAndTheFourSettings()
        {
            var bank = Gear.MemoryBanks[Bank];
            (bank[5], bank[2], bank[9], bank[10], bank[11]) = (1, 3, 7, 12, 5);

            var read = Data(Read(SwitchableHandler()));

            Assert.Equal((true, 3, 7, 12, 5), (read.FeatureEnabled, read.TestId.Value, read.ZigBeeChannel.Value, read.TxPower.Value, read.LightLevel.Value));
        }

        [Fact]
        public void WithoutConfigurationWriteRightsReadsTheSettingsThenWritesTheFlagAndTheChecksumOverAllFive()
        {
            var bank = Gear.MemoryBanks[Bank];
            (bank[2], bank[9], bank[10], bank[11]) = (3, 7, 12, 5);
            var handler = SwitchableHandler(new PrivilegesData { AllowConfigurationRead = true });
            handler.Model.FeatureEnabled = true;
            handler.TempModel = (FeatureViewModel)handler.Model.Clone();

            Run(handler, handler.WriteEnabled);
            var read = Read(handler);

            Assert.Equal(1, bank[5]);
            Assert.Equal(Calculation.CalculateCheckSum(new byte[] { 1, 3, 7, 12, 5 }), bank[12]);
            Assert.True(read.FeatureEnabled);
        }

        [Fact]
        public void RefusesToWriteWithoutTheRightToReadWhatItMayNotWrite()
        {
            var handler = SwitchableHandler(new PrivilegesData());

            Assert.Throws<ArgumentException>(() => handler.WriteEnabled());
            Assert.Throws<ArgumentException>(() => handler.WriteConfiguration());
        }

        [Fact]
        public void TheLightOutputTestSetsTransmitPowerAndChannelToTheirDefaults()
        {
            var model = Data(new Plugin().GetViewModel(1));
            model.TxPower.Value = 3;
            model.ZigBeeChannel.Value = 7;

            model.TestId.Value = 4;

            Assert.Equal((14, 6), (model.TxPower.Value, model.ZigBeeChannel.Value));
        }

        [Fact]
        public void SavesAndLoadsTheSettingsAndRefusesDataMissingOne()
        {
            var handler = SwitchableHandler();
            var file = (IFileDataHandler)handler;
            handler.Model.FeatureEnabled = true;
            Data(handler.Model).TxPower.Value = 9;
            Data(handler.Model).LightLevel.Value = 2;

            var saved = file.GetFeatureData(true);
            var loaded = Data(file.SetFeatureData(saved, true, true));
            saved.ItemData.Remove(FeatureSet.Fcc.LightLevel);

            Assert.Equal((true, 9, 2), (loaded.FeatureEnabled, loaded.TxPower.Value, loaded.LightLevel.Value));
            Assert.Null(file.SetFeatureData(saved, true, true));
        }
    }
}
