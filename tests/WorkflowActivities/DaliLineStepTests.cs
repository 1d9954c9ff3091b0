using System.Collections.Concurrent;
using System.Threading.Tasks;
using ActivitiesInterface;
using CommLayerInterface;
using CommLayer;
using Tests.DaliCommunicationModule;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;
using Xunit;

namespace Tests.WorkflowActivities
{
    /// <summary>
    /// The DALI line's steps on the stand-in bus, whose gear at short address 3 answers a read of
    /// memory bank 0.
    /// </summary>
    [Collection("CommunicationManager")]
    public class DaliLineStepTests : DaliBusTest
    {
        private readonly WorkflowStorage _storage = new WorkflowStorage { CommunicationType = CommType.DaliUsb };

        public DaliLineStepTests()
        {
            Gear.MemoryBanks[0] = new byte[] { 0x1A, 0x00, 0x01 };
            Assert.Equal(InterfaceConnectionStatus.Connected, Connect());
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void TheDevicesOnTheBusAreMadeFactoryNewWhenAsked(bool factoryNew, bool powered)
        {
            Gear.Groups = 0x0005;
            _storage.WorkflowConfiguration.DaliFactoryNew = factoryNew;
            Bus.Powered = powered;

            var purpose = ProductionLineStepTests.Run(new DaliFactoryNewActivity(_storage, false), _storage);

            if (!powered)
            {
                Assert.IsType<FailurePurpose>(purpose);
                Assert.Equal(ExitCode.Failure, _storage.LastExitCode);
                Assert.Equal("ResetDevices", _storage.StepAndGuiMessage.Item1);
                return;
            }
            Assert.IsType<SuccessPurpose>(purpose);
            Assert.Equal(factoryNew ? 0xFF : 3, Gear.ShortAddress);
            Assert.Equal(factoryNew ? 0 : 5, Gear.Groups);
            Assert.Equal(factoryNew ? 0xFFFFFFu : 0x102030u, Gear.RandomAddress);
        }

        [Fact]
        public void WaitsUntilADeviceIsConnectedOrTheUserCancels()
        {
            Bus.Gear.Clear();
            _storage.EarlierActivityFailed = true;
            var done = new BlockingCollection<IMessagePurpose>();
            var activity = new WaitForConnectedDeviceActivity(_storage, false);
            activity.Done += (s, e) => done.Add(e.Purpose);
            Task.Run(() => activity.Run());

            Assert.False(done.TryTake(out _, 300));
            Bus.Add(Gear);

            Assert.IsType<SuccessPurpose>(Next(done));
            Assert.False(_storage.EarlierActivityFailed);

            Bus.Gear.Clear();
            Assert.IsType<CancelPurpose>(ProductionLineStepTests.Run(activity, _storage, UserAction.Cancel));
        }
    }
}
