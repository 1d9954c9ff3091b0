using System;
using System.IO;
using ActivitiesInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.FileHandler;
using FeatureLanralin;
using FeaturesHandler.Activity;
using FeaturesHandler.FileHandler;
using NetworkLayout;
using Utility;
using Xunit;
using Lanralin = FeatureLanralin.FeatureLanralin;

namespace Tests.FeaturesHandler
{
    /// <summary>
    /// Feature and project files opened, checked and converted by the workflow's activities.
    /// </summary>
    public class FeatureFileTests : IDisposable
    {
        private readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        private readonly Storage _storage = new Storage();

        public void Dispose() => File.Delete(_path);

        /// <summary>
        /// A file made for the driver "Driver" holding the Lanralin feature at 400 mA.
        /// </summary>
        private static SaveData LanralinFile()
        {
            var plugin = new Lanralin();
            var handler = plugin.GetDataHandler(plugin.GetViewModel(1));
            ((LanralinViewModelData)handler.Model).LanralinValue.Value = 400;
            var file = new SaveData { DeviceInfo = new global::FeatureGenerics.DataHandler.DeviceInfo { DeviceName = "Driver" } };
            file.Features.Add(((IFileDataHandler)handler).GetFeatureData(true));
            return file;
        }

        private IMessagePurpose Open(SaveData file)
        {
            FeatureFileHandler.SaveFeatureFile(_path, file);
            _storage.FileLocation = _path;
            return ActivityRun.Run(new OpenFileActivity(_storage, false));
        }

        [Fact]
        public void OpensAFeatureFile()
        {
            Assert.IsType<SuccessPurpose>(Open(LanralinFile()));

            var feature = Assert.Single(_storage.FeatureConfigFileData.Features);
            Assert.Equal(FeatureSet.Lanralin.FeatureId, feature.FeatureId);
            Assert.Equal(SaveData.SAVE_DATA_VERSION, _storage.FeatureConfigFileData.Version);
        }

        [Fact]
        public void RefusesAFileWithAFeatureTwiceOrAFeatureNoFileMayHold()
        {
            var twice = LanralinFile();
            twice.Features.Add(new FeatureData(twice.Features[0]));
            Assert.IsType<FailurePurpose>(Open(twice));
            Assert.Equal(ExitCode.Custom_4, _storage.LastExitCode);

            _storage.UnsupportedFeatures.Add(FeatureSet.Lanralin.FeatureId);
            Assert.IsType<FailurePurpose>(Open(LanralinFile()));
            Assert.Equal(ExitCode.Custom_5, _storage.LastExitCode);
        }

        [Theory]
        [InlineData("Driver", typeof(SuccessPurpose))]
        [InlineData("Other driver", typeof(FailurePurpose))]
        public void ChecksTheDeviceAgainstTheFile(string deviceName, Type purpose)
        {
            _storage.FeatureConfigFileData = LanralinFile();
            _storage.WriteDevice = new TestDevice(new DeviceNode(ProtocolType.Dali)) { DisplayName = deviceName };

            Assert.IsType(purpose, ActivityRun.Run(new CheckIfDeviceMatchesFileActivity(_storage, false)));
        }
    

        [Fact]
        public void UpgradesAFileOfVersionZeroWithItsOutdoorTemperatureProtection()
        {
            var file = new SaveData { Version = 0 };
            file.Features.Add(new FeatureData { FeatureId = StringResolver.GetString(460) });
            var device = new TestDevice(new DeviceNode(ProtocolType.Dali));

            SaveDataUpgrader.UpgradeSaveData(file, true, device, new System.Collections.Generic.List<string>());

            Assert.Equal("MTPOutdoor", Assert.Single(file.Features).FeatureId);
            Assert.True(file.Version >= SaveData.SAVE_DATA_VERSION);
        }

        private static FeatureData SceneOfVersionTwo(string featureId, string item, int lightLevel)
        {
            var table = new System.Data.DataTable();
            table.Columns.Add(item, typeof(int));
            table.Rows.Add(lightLevel);
            var feature = new FeatureData { FeatureId = featureId };
            feature.ItemData.Add(item, new FeatureItemData { ItemName = item, FeatureData = table });
            return feature;
        }

        [Fact]
        public void UpgradesTheWirelessAndTheWiredSceneOfAVersionTwoFileToArcPower()
        {
            var file = new SaveData { Version = 2 };
            file.Features.Add(SceneOfVersionTwo("ActiLumeScene", "ActiLumeMode", 10));
            file.Features.Add(SceneOfVersionTwo("ActiLumeWiredScene", "ActiLumeWiredMode", 20));

            SaveDataUpgrader.UpgradeSaveData(file, false, new TestDevice(new DeviceNode(ProtocolType.Dali)), new System.Collections.Generic.List<string>());

            Assert.Equal(Dali.LightLevelToArcPower(10), file.Features[0].ItemData["ActiLumeMode"].FeatureData.Rows[0][0]);
            Assert.Equal(Dali.LightLevelToArcPower(20), file.Features[1].ItemData["ActiLumeWiredMode"].FeatureData.Rows[0][0]);
        }

        private class PropertiesWithoutTemperatureProtection : DeviceLayerInterface.IDeviceProperties
        {
            public bool AccessLevelRequired => false;
            public bool SupportsWriteProtectionError => false;
            public bool? SupportsZentevikTraceability => null;
            public bool? AutoResetEnergyConsumedEnabled => null;
            public DeviceLayerInterface.StoreSubmbToNvram? StoreSubmbToNvram => null;
        }

        [Fact]
        public void LoadsACurrentFileForADeviceWithoutTemperatureProtectionProperties()
        {
            var file = LanralinFile();
            file.Version = SaveData.SAVE_DATA_VERSION;
            var device = new TestDevice(new DeviceNode(ProtocolType.Dali)) { DeviceProperties = new PropertiesWithoutTemperatureProtection() };

            SaveDataUpgrader.UpgradeSaveData(file, false, device, new System.Collections.Generic.List<string>());

            Assert.Equal(FeatureSet.Lanralin.FeatureId, Assert.Single(file.Features).FeatureId);
        }
    }
}
