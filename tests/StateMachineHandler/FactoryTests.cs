using System;
using System.ComponentModel;
using ActivitiesExecutor;
using CommLayerInterface;
using StateMachineHandler;
using StateMachineHandler.WorkflowCliStateMachineFactories;
using StateMachineHandler.WorkflowGuiStateMachineFactories;
using WorkflowActivities.Storage;
using Xunit;

namespace Tests.StateMachineHandler
{
    /// <summary>
    /// The Gui, Cli and production-line machines as their dispatchers and factories build them.
    /// </summary>
    [Collection("CommunicationManager")]
    public class FactoryTests
    {
        private readonly WorkflowStorage _storage = new WorkflowStorage();

        private static string Next(StateMachine machine, string id, TransitionType type = TransitionType.OnSuccess)
        {
            return machine.GetNextActivity(id, type).ActivityId;
        }

        /// <summary>
        /// A machine an executor can run: its start step is there, and a shutdown step, where it
        /// has one, ends the run.
        /// </summary>
        private static void AssertRunnable(StateMachine machine)
        {
            Assert.Equal("PrepareSystem", machine.StartActivity.ActivityId);
            Assert.True(machine.ShutdownActivity == null || machine.ShutdownActivity.IsFinalActivity);
            Assert.NotNull(new WorkflowExecutor(machine));
        }

        [Theory]
        [InlineData(CommType.Network, ExecutionDone.UnknownWorkflow, DeviceConfigurationMode.One, "SelectFeatureFile")]
        [InlineData(CommType.Network, ExecutionDone.Completed, DeviceConfigurationMode.Normal, "InitializeCommunication")]
        [InlineData(CommType.ComPort, ExecutionDone.Completed, DeviceConfigurationMode.One, "InitializeCommunication")]
        [InlineData(CommType.ComPort, ExecutionDone.Completed, DeviceConfigurationMode.Two, "InitializeCommunication")]
        [InlineData(CommType.ComPort, ExecutionDone.Completed, DeviceConfigurationMode.MODidSelected, "InitializeCommunication")]
        [InlineData(CommType.RealComPort, ExecutionDone.Completed, DeviceConfigurationMode.One, "InitializeCommunication")]
        [InlineData(CommType.RealComPort, ExecutionDone.Completed, DeviceConfigurationMode.Two, "InitializeCommunication")]
        [InlineData(CommType.RealComPort, ExecutionDone.Completed, DeviceConfigurationMode.Normal, "InitializeCommunication")]
        [InlineData(CommType.VComPort, ExecutionDone.Completed, DeviceConfigurationMode.Two, "InitializeCommunication")]
        public void TheGuiDispatcherBuildsAMachineForEachCase(CommType type, ExecutionDone done, DeviceConfigurationMode mode, string afterPreparing)
        {
            var factory = new WorkflowStateMachineFactory(type, done, mode);
            var machine = factory.GetStateMachine(_storage, false, false);
            factory.ModifyStateMachine(machine, _storage, false);

            AssertRunnable(machine);
            Assert.Equal(afterPreparing, Next(machine, "PrepareSystem"));
        }

        [Fact]
        public void TheGuiDispatcherRefusesOtherConnections()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new WorkflowStateMachineFactory(CommType.Ethernet, ExecutionDone.Completed, DeviceConfigurationMode.One));
        }

        [Theory]
        [InlineData(true, CommType.Unknown, null, "Identify")]
        [InlineData(false, CommType.VComPort, null, "ResetShortAddress")]
        [InlineData(false, CommType.VComPort, "schedule.xml", "LoadSchedule")]
        [InlineData(false, CommType.RealComPort, null, "Scheduler designer")]
        [InlineData(false, CommType.ComPort, null, "ProgramDevice")]
        public void TheCliDispatcherBuildsAMachineForEachCase(bool identifyOnly, CommType type, string schedulerFile, string step)
        {
            _storage.IdentifyOnly = identifyOnly;
            _storage.CommunicationType = type;
            _storage.SchedulerFileLocation = schedulerFile;
            var factory = new CliStateMachineFactory(_storage);
            var machine = factory.GetStateMachine(_storage, false, false);
            factory.ModifyStateMachine(machine, _storage, false);

            AssertRunnable(machine);
            Assert.NotNull(machine.GetNextActivity(step, TransitionType.OnSuccess));
        }

        [Fact]
        public void TheCliDispatcherRefusesAnUnknownConnection()
        {
            _storage.CommunicationType = CommType.Unknown;
            Assert.Throws<InvalidEnumArgumentException>(() => new CliStateMachineFactory(_storage));
        }
    }
}
