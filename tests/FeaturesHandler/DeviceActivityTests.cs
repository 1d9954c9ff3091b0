using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.FileHandler;
using FeatureLanralin;
using FeaturesHandler;
using FeaturesHandler.Activity;
using FeaturesHandler.FeatureFactories;
using FeaturesHandler.MasterFeatureHandler;
using NetworkLayout;
using Tests.CommLayer;
using Utility;
using Xunit;
using Lanralin = FeatureLanralin.FeatureLanralin;

namespace Tests.FeaturesHandler
{
    /// <summary>
    /// The workflow's activities writing, verifying and reading the Lanralin feature of the driver.
    /// </summary>
    [Collection("CommunicationManager")]
    public class DeviceActivityTests : FeaturesHandlerBusTest
    {
        private readonly Storage _storage = new Storage();
        private readonly IFeatureInfo _lanralin;

        public DeviceActivityTests()
        {
            _lanralin = LanralinFeature();
            var device = new TestDevice(Node, new FeatureSettings(FeatureSet.Lanralin.FeatureId, 1, null));
            device.ScriptIds[FeatureSet.Lanralin.FeatureId] = Lanralin.ScriptIdSetLanralin;
            _storage.ReadDevice = _storage.WriteDevice = device;
            var handler = new MasterFeatureHandlerBase();
            handler.AddFeatureInfo(_lanralin);
            _storage.DeviceFeatures[device] = new LinkedList<IMasterFeatureHandler>(new[] { handler });
        }

        private LanralinViewModelData Model => (LanralinViewModelData)_lanralin.ViewModel;

        private void WriteCurrent(int current)
        {
            Model.FeatureEnabled = true;
            Model.LanralinValue.Value = current;
            Assert.IsType<SuccessPurpose>(ActivityRun.Run(new WriteFeatureDataActivity(_storage, false)));
        }

        [Fact]
        public void WritesTheFeaturesAndVerifiesThem()
        {
            WriteCurrent(500);

            Assert.Equal(new byte[] { 0x01, 0xF4 }, Gear.MemoryBanks[LanralinBank].Skip(5).Take(2));
            Assert.Equal(_lanralin, Assert.Single(_storage.FeaturesWrittenToDevice));
            Assert.IsType<SuccessPurpose>(ActivityRun.Run(new VerifyFeatureDataActivity(_storage, false)));
        }

        [Fact]
        public void AVerifyFailsWhenTheDeviceHoldsOtherValues()
        {
            WriteCurrent(500);
            Gear.MemoryBanks[LanralinBank][6] = 0x00;

            Assert.IsType<FailurePurpose>(ActivityRun.Run(new VerifyFeatureDataActivity(_storage, false)));
            Assert.Equal(ExitCode.VerifyFailed, _storage.LastExitCode);
        }

        [Fact]
        public void ReadsTheFeaturesOfTheDevice()
        {
            Gear.MemoryBanks[LanralinBank][5] = 0x01;
            Gear.MemoryBanks[LanralinBank][6] = 0x2C;
            _storage.FeatureConfigFileData = new SaveData();

            Assert.IsType<SuccessPurpose>(ActivityRun.Run(new ReadFeatureDataActivity(_storage, false)));

            Assert.Equal(300, Model.LanralinValue.Value);
            Assert.Equal(ExitCode.Success, _storage.LastExitCode);
        }

        [Fact]
        public void ReadsTheLanralinValueForTheExpressWorkflow()
        {
            Gear.MemoryBanks[LanralinBank][5] = 0x01;
            Gear.MemoryBanks[LanralinBank][6] = 0x90;
            var activity = new ReadLanralinValueActivity(_storage, false) { FeatureFactory = new Factory(_lanralin) };

            Assert.IsType<SuccessPurpose>(ActivityRun.Run(activity));

            Assert.Equal(400, _storage.ReadLanralinValue);
        }

        [Fact]
        public void CreatesTheLanralinFeatureToWrite()
        {
            _storage.LanralinValueToWrite = 600;

            Assert.IsType<SuccessPurpose>(ActivityRun.Run(new CreateLanralinFeatureActivity(_storage, false)));

            Assert.True(Model.FeatureEnabled);
            Assert.Equal(600, Model.LanralinValue.Value);
        }

        [Fact]
        public void WriteFlagsStopAsAFailureWhenABankNoSelectedFeatureWritesHoldsInvalidDirtyBytes()
        {
            var tag = new CapableCommHandler();
            Manager.InitProtocol(CommType.Nfc, tag);
            _storage.WriteDevice = new TestDevice(new DeviceNode(ProtocolType.Nfc));
            _lanralin.Selected = false;
            _storage.InvalidDirtyBitsMemoryBanks = new List<ushort> { 60000 };

            Assert.IsType<FailurePurpose>(ActivityRun.Run(new SetFeatureWriteFlagsActivity(_storage, false)));

            Assert.Equal(ExitCode.Failure, _storage.LastExitCode);
            Assert.Empty(tag.Calls);
        }

        /// <summary>
        /// The features of the device past the licence check.
        /// </summary>
        private sealed class Factory : IFeatureFactory
        {
            private readonly IFeatureInfo[] _features;

            public Factory(params IFeatureInfo[] features) => _features = features;

            public List<IFeatureInfo> InitializeFeatures(List<IFeatureSettings> deviceFeatures, IDevice device = null) => _features.ToList();

            public Dictionary<IFeatureSettings, FeatureType> GetFeaturesTypeFromDatabase() => new Dictionary<IFeatureSettings, FeatureType>();
        }
    }
}
