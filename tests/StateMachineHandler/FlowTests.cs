using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ActivitiesExecutor;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using NfcCommunication;
using NfcReaderLibrary;
using StateMachineHandler;
using WorkflowActivities.Storage;
using Xunit;
using Express = StateMachineHandler.MultiOneExpressStateMachineFactories;
using Basic = StateMachineHandler.MultiOneBasicStateMachineFactories;

namespace Tests.StateMachineHandler
{
    /// <summary>
    /// The Express and Basic flows run by their executors over the NFC stand-in reader with a tag
    /// in its field.
    /// </summary>
    [Collection("CommunicationManager")]
    public class FlowTests : IDisposable
    {
        private readonly ICommunicationManager _manager = CommunicationManager.Instance;
        private readonly MultiOneExpressStorage _storage = new MultiOneExpressStorage();
        private string _trace;

        public FlowTests()
        {
            Assert.True(global::DatabaseHandler.DatabaseHandler.ValidateDatabaseConnections());
            ReaderLibrary.Reset();
            // A tag of 80 blocks whose version 1 header lists bank 0 at byte 304 and carries the
            // catalogue's device id 4 (header bytes 1 and 5, as the hidden table gives them).
            var tag = new byte[320];
            foreach (var field in new Dictionary<int, byte> { [1] = 1, [3] = 1, [6] = 254, [7] = 1, [8] = 7, [86] = 304 / 4, [96] = 19, [100] = 3 })
                tag[128 + field.Key] = field.Value;
            ReaderLibrary.Tag = tag;
            ReaderLibrary.TagUid = "04A1B2C3D4E5F6";
            _manager.InitProtocol(CommType.Nfc, NfcCommunicationFactory.CreateNfcCommHandler());
            _storage.CommunicationType = CommType.LocalDeviceBidirectional;
        }

        public void Dispose()
        {
            // The device layer keeps the driver a run identified; later tests start without it.
            _manager.SwitchToProtocol(CommType.Nfc);
            _storage.DevLayer.ClearDevices();
            _manager.StopServices();
            ReaderLibrary.Reset();
        }

        /// <summary>
        /// Runs the executor to its end, answering every step that waits for the user with Abort:
        /// a failed step then reports a failure, and a failed identification a cancel.
        /// </summary>
        private ExecutionDone Run(WorkflowExecutor executor)
        {
            var done = new BlockingCollection<ExecutionDone>();
            executor.Done += (s, e) => done.Add(e.ExectionDoneReason);
            executor.Start();
            ExecutionDone reason;
            for (var i = 0; !done.TryTake(out reason, 50); i++)
            {
                Assert.True(i < 600, "the run did not end");
                _storage.UserAction = UserAction.Abort;
            }
            _trace = executor.ActivityTrace;
            return reason;
        }

        private bool Ran(string activityId)
        {
            return _trace.Split('\n').Any(line => line.Trim().Split(' ').Contains(activityId));
        }

        private StateMachine Build(string flow, bool waitForUserInput)
        {
            _storage.BasicUserAction = BasicUserAction.Read;
            if (flow.StartsWith("Basic"))
            {
                IMultiOneBasicStateMachineFactory basic = flow == "BasicRead" ? new Basic.ReadActionStateMachineFactory()
                    : flow == "BasicStart" ? (IMultiOneBasicStateMachineFactory)new Basic.StartActionStateMachineFactory() : new Basic.PreparationStateMachineFactory();
                var basicMachine = basic.GetStateMachine(_storage, waitForUserInput, false);
                basic.ModifyStateMachine(basicMachine, _storage, waitForUserInput);
                return basicMachine;
            }
            IMultiOneExpressStateMachineFactory factory = flow == "Initialize" ? new Express.InitializeStateMachineFactory()
                : flow == "Read" ? new Express.ReadActionStateMachineFactory()
                : flow == "Start" ? (IMultiOneExpressStateMachineFactory)new Express.StartActionStateMachineFactory() : new Express.PreparationStateMachineFactory();
            var machine = factory.GetStateMachine(_storage, waitForUserInput, false);
            factory.ModifyStateMachine(machine, _storage, waitForUserInput);
            return machine;
        }

        /// <summary>
        /// Each flow runs to its end. The start flows identify the tag's driver and end where
        /// nothing has been given to write.
        /// </summary>
        [Theory]
        [InlineData("Initialize", true, "ValidateDirectPrinter", ExitCode.Success)]
        [InlineData("Preparation", true, "ChooseAction", ExitCode.Success)]
        [InlineData("Start", true, "InitializeFeaturesToWrite", ExitCode.DataToWriteIsBad)]
        [InlineData("BasicPreparation", false, "ChooseAction", ExitCode.Success)]
        [InlineData("BasicStart", false, "InitializeFeaturesToWrite", ExitCode.DataToWriteIsBad)]
        public void EachFlowRunsToItsStop(string flow, bool waitForUserInput, string lastStep, ExitCode exitCode)
        {
            ReaderLibrary.Readers.Add(new SimulatedReader("R1", "CR95HF"));
            var machine = Build(flow, waitForUserInput);
            var startup = flow == "Initialize";

            var reason = Run(startup ? new WorkflowInitializeExecutor(machine) : new WorkflowExecutor(machine));

            Assert.Equal(startup ? ExecutionDone.Completed : ExecutionDone.Nothing, reason);
            Assert.True(Ran(lastStep) && Ran("Stop") && !Ran("FailStop"), _trace);
            Assert.Equal(exitCode, _storage.LastExitCode);
        }

        /// <summary>
        /// The read flows identify the tag's driver from the catalogue, read its properties and
        /// go on to read its LANRALIN current; the 1-10 V minimum dim level is not among its
        /// features. The LANRALIN read then looks up the feature types in the catalogue by hidden
        /// column names (066 AbstractFeatureFactory), which throws on the step's thread, so the
        /// run ends only when shut down.
        /// </summary>
        [Theory]
        [InlineData("Read", true)]
        [InlineData("BasicRead", false)]
        public void ReadFlowsIdentifyTheDriverAndReachTheLanralinRead(string flow, bool waitForUserInput)
        {
            ReaderLibrary.Readers.Add(new SimulatedReader("R1", "CR95HF"));
            var executor = new WorkflowExecutor(Build(flow, waitForUserInput));
            var done = new BlockingCollection<ExecutionDone>();
            executor.Done += (s, e) => done.Add(e.ExectionDoneReason);
            executor.Start();
            for (var i = 0; !executor.ActivityTrace.Contains("ReadLanralinValue"); i++)
            {
                Assert.True(i < 200, executor.ActivityTrace);
                _storage.UserAction = UserAction.Skip;
                System.Threading.Thread.Sleep(50);
            }

            Assert.Equal("NFC LED driver", _storage.ReadDevice.DisplayName);
            Assert.Equal("04A1B2C3D4E5F6", _storage.ReadDevice.Node.NodeInfo.DeviceIdentifier);
            Assert.True(_storage.ReadLanralinValue);
            Assert.False(_storage.ShouldReadMinDimLevel1To10V);
            Assert.False(done.TryTake(out _, 500));
            executor.Shutdown();
        }

        /// <summary>
        /// Without a reader the preparation fails, and the run ends in FailStop with the reason
        /// the executor gives.
        /// </summary>
        [Theory]
        [InlineData("Workflow", ExecutionDone.Nothing)]
        [InlineData("Initialize", ExecutionDone.Completed)]
        [InlineData("PreSingleShot", ExecutionDone.Cancel)]
        [InlineData("SingleShot", ExecutionDone.SingleShot)]
        public void EachExecutorReportsItsDoneReason(string executor, ExecutionDone expected)
        {
            var machine = Build("Preparation", false);
            var run = executor == "Initialize" ? new WorkflowInitializeExecutor(machine)
                : executor == "PreSingleShot" ? new WorkflowPreSingleShotExecutor(machine)
                : executor == "SingleShot" ? new WorkflowSingleShotExecutor(machine) : new WorkflowExecutor(machine);

            Assert.Equal(expected, Run(run));
            Assert.True(Ran("FailStop"), _trace);
        }
    }
}
