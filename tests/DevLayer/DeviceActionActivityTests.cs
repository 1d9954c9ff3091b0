using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using DeviceLayerInterface;
using DevLayer.Activity;
using IOLab.DaliBuster2;
using NetworkLayout;
using Xunit;

namespace Tests.DevLayer
{
    [Collection("CommunicationManager")]
    public class DeviceActionActivityTests : DevLayerTest
    {
        [Fact]
        public void SetsTheEngineeringAccessLevelAndResetsIt()
        {
            AddNode(3, CatalogueName);
            Content.ReadDevice = LoadDevices().Single();

            Assert.IsType<SuccessPurpose>(Run(new SetAccessLevelActivity(Content, false)));
            Assert.Equal(3, Gear.MemoryBanks[0x9001][0]);

            Assert.IsType<SuccessPurpose>(Run(new ResetAccessLevelActivity(Content, false)));
            Assert.Equal(0, Gear.MemoryBanks[0x9001][0]);
            Assert.Equal("StartResetAccessLevel", Content.Step);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ResetsTheShortAddressOfACommissionedDevice(bool connected)
        {
            var node = AddNode(3, CatalogueName);
            node.IsCommissioned = true;
            Content.ReadDevice = LoadDevices().Single();
            if (!connected)
                DaliBuster.UnplugAll();

            var purpose = Run(new ResetShortAddressActivity(Content, false));

            if (connected)
            {
                Assert.IsType<SuccessPurpose>(purpose);
                Assert.Equal(0xFF, Gear.ShortAddress);
                return;
            }
            Assert.IsType<FailurePurpose>(purpose);
            Assert.Equal(ExitCode.Code27_ResetShortAddressOperationFailed, Content.LastExitCode);
            Assert.Equal(3, Gear.ShortAddress);
        }

        [Fact]
        public void LogsTheNameIdentifierAndVersionOfEveryDevice()
        {
            AddNode(3, CatalogueName);
            LoadDevices();
            var activity = new LogDevicePropertiesActivity(Content, false);
            var log = new List<string>();
            activity.LoggableEvent += (s, e) => log.Add(e.Message);

            Assert.IsType<SuccessPurpose>(Run(activity));
            Assert.Equal(new[] { "Device name: DALI driver", "Device identifier: id3", "Device version: 1.0" }, log.Take(3));
        }
    }
}
