using System.Linq;
using ActivitiesInterface;
using Tests.DevLayer;
using Traceability;
using Traceability.Activity;
using Xunit;
using ComponentStrings = Languages.Resources.ComponentStrings;

namespace Tests.Traceability
{
    /// <summary>
    /// Devices loaded from the catalogue over the DALI stand-in: the catalogue's driver supports
    /// traceability, a driver it does not know does not.
    /// </summary>
    [Collection("CommunicationManager")]
    public class DeviceTraceabilityTests : DevLayerTest
    {
        private class TraceabilityContent : Content, ITraceabilityActivityContent
        {
        }

        private readonly TraceabilityContent _content = new TraceabilityContent();

        [Theory]
        [InlineData(true, TraceabilitySessionMode.EmptySession)]
        [InlineData(false, TraceabilitySessionMode.KnownSession)]
        public void ADeviceWithoutTraceabilityIsSkippedWithSuccessAndGivesAnEmptyLog(bool verify, TraceabilitySessionMode mode)
        {
            var node = AddNode(4, "Unknown driver");
            var device = LoadDevices().Single(d => d.Node == node);

            var (session, log) = TraceabilityControllerTests.StartAndRead(new TraceabilityController(Manager), device, verify);

            Assert.Equal(mode, session.SessionMode);
            Assert.True(session.Success);
            Assert.False(log.Success);
        }

        [Fact]
        public void TheActivityPassesADeviceWithoutTraceability()
        {
            var node = AddNode(4, "Unknown driver");
            LoadDevices();
            Layer.SetSelectedDevice(node);

            Assert.IsType<SuccessPurpose>(Run(new TraceabilityActivity(_content, false)));
        }

        [Fact]
        public void TheActivityFailsWhenTheSessionCannotStart()
        {
            // The version a session records comes from the entry assembly, which the test host
            // lacks, so the session on a device with traceability cannot start.
            var node = AddNode(3, CatalogueName);
            LoadDevices();
            Layer.SetSelectedDevice(node);

            Assert.IsType<FailurePurpose>(Run(new TraceabilityActivity(_content, false)));
            Assert.Equal(ExitCode.Failure, _content.LastExitCode);
            Assert.Equal("StartSession", _content.StepAndGuiMessage.Item1);
            Assert.EndsWith(ComponentStrings.Traceability_Activity_TraceabilityActivity_Failure, _content.StepAndGuiMessage.Item2);
        }
    }
}
