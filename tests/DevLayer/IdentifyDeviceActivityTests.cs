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
        [Fact]
        public void FailsWhenNoDeviceIsFound()
        {
            // Before the tag's layout is read, discovery finds no device and drops nodes left
            // under the root.
            UseNfc();
            AddNode(0, "Tag");

            var purpose = Run(new IdentifyDeviceActivity(Content, false, false, ApplicationProfile.WorksDorbelia));

            Assert.IsType<FailurePurpose>(purpose);
            Assert.Equal(ExitCode.NoDeviceFound, Content.LastExitCode);
            Assert.Equal("CheckCommunication", Content.StepAndGuiMessage.Item1);
            Assert.Null(Content.ReadDevice);
        }

        [Fact]
        public void TheOneDeviceFoundIsReadAndWritten()
        {
            UseNfc();
            Assert.IsType<SuccessPurpose>(Run(new InitializeNfcCommunicationActivity(Content, false)));

            var purpose = Run(new IdentifyDeviceActivity(Content, false, false, ApplicationProfile.WorksDorbelia));

            Assert.IsType<SuccessPurpose>(purpose);
            Assert.Same(Root.Nodes.Single(), Content.ReadDevice.Node);
            Assert.Equal("NFC LED driver", Content.ReadDevice.DisplayName);
            Assert.Same(Content.ReadDevice, Content.WriteDevice);
            Assert.Same(Content.ReadDevice, Layer.GetPhysicalDevices().Single());
        }
    }
}
