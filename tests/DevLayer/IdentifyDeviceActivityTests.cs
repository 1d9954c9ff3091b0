using System.Linq;
using ActivitiesInterface;
using DevLayer.Activity;
using Utility;
using Xunit;

namespace Tests.DevLayer
{
    [Collection("CommunicationManager")]
    public class IdentifyDeviceActivityTests : DevLayerTest
    {
        [Theory]
        [InlineData(0, ExitCode.NoDeviceFound)]
        [InlineData(2, ExitCode.TooManyDevicesFound)]
        public void FailsUnlessExactlyOneDeviceIsFound(int devices, ExitCode exitCode)
        {
            UseNfc();
            for (var i = 0; i < devices; i++)
                AddNode((byte)i, "Tag " + i);

            var purpose = Run(new IdentifyDeviceActivity(Content, false, false, ApplicationProfile.WorksDorbelia));

            Assert.IsType<FailurePurpose>(purpose);
            Assert.Equal(exitCode, Content.LastExitCode);
            Assert.Equal("CheckCommunication", Content.StepAndGuiMessage.Item1);
            Assert.Null(Content.ReadDevice);
        }

        [Fact]
        public void TheOneDeviceFoundIsReadAndWritten()
        {
            UseNfc();
            var node = AddNode(0, "Tag");

            var purpose = Run(new IdentifyDeviceActivity(Content, false, false, ApplicationProfile.WorksDorbelia));

            Assert.IsType<SuccessPurpose>(purpose);
            Assert.Same(node, Content.ReadDevice.Node);
            Assert.Same(Content.ReadDevice, Content.WriteDevice);
            Assert.Same(Content.ReadDevice, Layer.GetPhysicalDevices().Single());
        }
    }
}
