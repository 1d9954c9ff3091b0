using System.Linq;
using System.Threading;
using CommLayerInterface;
using NetworkLayout;
using StateMachineHandler;
using StateMachineHandler.WorkflowCliStateMachineFactories;
using Tests.DevLayer;
using WorkflowActivities.Storage;
using Xunit;

namespace Tests.StateMachineHandler
{
    /// <summary>
    /// The Cli identify-only flow run by its executor on the DALI stand-in bus with one device at
    /// short address 3.
    /// </summary>
    [Collection("CommunicationManager")]
    public class DaliFlowTests : DevLayerTest
    {
        /// <summary>
        /// The random-address scan finds the one device and reports it at the broadcast address,
        /// but reading its identity stops at the first reply: the DALI version is taken from the
        /// reply byte at index ConstantLookup.GetIntEntry(2), a hidden value, and the reply holds
        /// one byte. The discovery thread ends there, so the Identify step never reports.
        /// </summary>
        [Fact]
        public void TheIdentifyOnlyFlowStopsWhereTheDeviceIdentityIsRead()
        {
            var storage = new WorkflowStorage { IdentifyOnly = true, CommunicationType = CommType.DaliUsb };
            var factory = new CliStateMachineFactory(storage);
            var machine = factory.GetStateMachine(storage, false, false);
            factory.ModifyStateMachine(machine, storage, false);
            var executor = new WorkflowExecutor(machine);
            var done = new ManualResetEventSlim();
            executor.Done += (s, e) => done.Set();

            executor.Start();

            Assert.False(done.Wait(5000), executor.ActivityTrace);
            Assert.EndsWith(" Identify", executor.ActivityTrace.Split('\n').Last().TrimEnd());
            var device = (DeviceNode)Root.Nodes.Single().Nodes.Single();
            Assert.Equal(255, ((DaliAddress)device.Address).Address);
            Assert.False(device.NameRead);
            Assert.Null(storage.ReadDevice);
            executor.Shutdown();
        }
    }
}
