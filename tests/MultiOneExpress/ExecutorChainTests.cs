using System;
using System.Collections.Concurrent;
using ActivitiesExecutor;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using MultiOneExpress.Factories;
using MultiOneExpress.ViewModels;
using NfcCommunication;
using NfcReaderLibrary;
using StateMachineHandler;
using WorkflowActivities.Storage;
using Xunit;

namespace Tests.MultiOneExpress
{
    /// <summary>
    /// The executors the program chains, as its start builds them, over the NFC stand-in reader.
    /// </summary>
    [Collection("CommunicationManager")]
    public class ExecutorChainTests : IDisposable
    {
        private readonly ICommunicationManager _manager = CommunicationManager.Instance;
        private readonly MultiOneExpressStorage _storage = new MultiOneExpressStorageFactory().GetMultiOneExpressStorage();

        public ExecutorChainTests()
        {
            Assert.True(global::DatabaseHandler.DatabaseHandler.ValidateDatabaseConnections());
            ReaderLibrary.Reset();
            ReaderLibrary.Readers.Add(new SimulatedReader("R1", "CR95HF"));
            _manager.InitProtocol(CommType.Nfc, NfcCommunicationFactory.CreateNfcCommHandler());
        }

        public void Dispose()
        {
            _manager.StopServices();
            ReaderLibrary.Reset();
        }

        /// <summary>
        /// Starts the executor and gives the reason it ends with; until then answer is called
        /// with the trace of the steps run so far.
        /// </summary>
        private static ExecutionDone Run(WorkflowExecutor executor, Action<string> answer)
        {
            var done = new BlockingCollection<ExecutionDone>();
            executor.Done += (s, e) => done.Add(e.ExectionDoneReason);
            executor.Start();
            ExecutionDone reason;
            for (var i = 0; !done.TryTake(out reason, 50); i++)
            {
                Assert.True(i < 600, "the run did not end");
                answer(executor.ActivityTrace);
            }
            return reason;
        }

        [Theory]
        [InlineData(BasicUserAction.Initialize, "SelectDefaultPrinter", "ValidateDirectPrinter")]
        [InlineData(BasicUserAction.Read, "PrepareSystem", "WaitForDeviceToRead")]
        [InlineData(BasicUserAction.Start, "PrepareSystem", "WaitForDeviceToStart")]
        [InlineData(BasicUserAction.ReadWrite, "PrepareSystem", "ChooseAction")]
        public void EachActionGetsItsFlow(BasicUserAction action, string first, string second)
        {
            var machine = new StateMachineFactory(action).GetStateMachine(_storage, true, false);

            Assert.Equal(first, machine.StartActivity.ActivityId);
            Assert.Equal(second, machine.GetNextActivity(first, TransitionType.Success).ActivityId);
        }

        [Fact]
        public void TheFirstRunCompletesAndTheReasonIsHandedToTheNextRun()
        {
            var factory = new ExecutorFactory();
            _storage.BasicUserAction = BasicUserAction.ReadWrite;

            var first = factory.GetExecutor(_storage, true);
            Assert.IsType<WorkflowInitializeExecutor>(first);
            var reason = Run(first, trace => _storage.UserAction = UserAction.Abort);
            Assert.Equal(ExecutionDone.Completed, reason);

            // The preparation's user chooses to read; the run ends with the reason handed on, and
            // the next executor is the read flow's.
            var next = factory.GetExecutor(_storage, false, ExecutionDone.Cancel);
            Assert.Equal(ExecutionDone.Cancel, Run(next, trace =>
            {
                _storage.BasicUserAction = BasicUserAction.Read;
                _storage.UserAction = UserAction.Skip;
            }));
            Assert.Equal(BasicUserAction.Read, _storage.BasicUserAction);
        }

        [Theory]
        [InlineData(BasicUserAction.Read)]
        [InlineData(BasicUserAction.Start)]
        public void TheUsersChoiceEndsTheFirstRunWithThatAction(BasicUserAction action)
        {
            _storage.BasicUserAction = BasicUserAction.ReadWrite;
            var choose = action == BasicUserAction.Read
                ? new ReadViewModel(_storage, true, string.Empty, true).ReadCommand
                : new MainWindowViewModel(_storage).StartCommand;

            var first = new ExecutorFactory().GetExecutor(_storage, true);
            Assert.Equal(ExecutionDone.Completed, Run(first, trace =>
            {
                if (trace.Contains("ChooseAction"))
                    choose.Execute(null);
            }));
            Assert.Equal(action, _storage.BasicUserAction);
            Assert.Equal(ExitCode.Success, _storage.LastExitCode);
        }

        [Fact]
        public void ShuttingDownEndsTheChain()
        {
            _storage.BasicUserAction = BasicUserAction.ReadWrite;
            var executor = new ExecutorFactory().GetExecutor(_storage, false, ExecutionDone.Completed);

            // Closing the window while the user is asked for an action.
            Assert.Equal(ExecutionDone.Shutdown, Run(executor, trace =>
            {
                if (trace.Contains("ChooseAction"))
                    executor.Shutdown();
            }));
        }
    }
}
