using System.Linq;
using ActivitiesInterface;
using DevLayer.Activity;
using Xunit;

namespace Tests.DevLayer
{
    [Collection("CommunicationManager")]
    public class DeviceCheckActivityTests : DevLayerTest
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ADevicePresentAnswersTheBroadcastPing(bool present)
        {
            if (!present)
                Bus.Gear.Clear();

            var purpose = Run(new CheckIfDevicePresentActivity(Content, false));

            if (present)
            {
                Assert.IsType<SuccessPurpose>(purpose);
                return;
            }
            Assert.IsType<FailurePurpose>(purpose);
            Assert.Equal(ExitCode.CommunicationError, Content.LastExitCode);
            Assert.Equal("CheckIfDevicePresent", Content.StepAndGuiMessage.Item1);
        }

        [Theory]
        [InlineData("1.0", null)]
        [InlineData("2.0", ExitCode.DevicesAreNotTheSame)]
        [InlineData(null, ExitCode.CommunicationError)]
        public void DevicesConfiguredTogetherMustBeTheSame(string secondVersion, ExitCode? exitCode)
        {
            Content.CommissionAll = Content.MultipleDeviceConfiguring = Content.WriteAndVerify = true;
            if (secondVersion != null)
            {
                AddNode(3, CatalogueName);
                AddNode(4, CatalogueName, secondVersion);
                LoadDevices();
            }

            var purpose = Run(new IdenticalDeviceComparisonActivity(Content, false));

            if (exitCode == null)
            {
                Assert.IsType<SuccessPurpose>(purpose);
                return;
            }
            Assert.IsType<FailurePurpose>(purpose);
            Assert.Equal(exitCode, Content.LastExitCode);
        }
    }
}
