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
        /// <summary>
        /// The production lines as their station settings reshape them: the batch steps stay in
        /// Data_Logging mode only, label data is asked for on NFC, and a single-device NFC line
        /// stops after its device.
        /// </summary>
        [Theory]
        [InlineData("Dali", DeviceConfigurationMode.Data_Logging, CommType.DaliUsb, "CheckSchedule", "EnterBatchSize", "DataLogging", "BatchCompletedGuard")]
        [InlineData("Dali", DeviceConfigurationMode.Normal, CommType.DaliUsb, "CheckSchedule", "WaitForConnectedDevice", "DataLogging", "DoneAndConnectNextDevice")]
        [InlineData("Dali", DeviceConfigurationMode.Data_Logging, CommType.Nfc, "AddSpecificLabelData", "EnterBatchSize", "CheckSchedule", "AddSpecificLabelData")]
        [InlineData("Nfc", DeviceConfigurationMode.Data_Logging, CommType.DaliUsb, "ValidateDirectPrinterAfterOpenFile", "EnterBatchSize", "DataLogging", "BatchCompletedGuard")]
        [InlineData("Nfc", DeviceConfigurationMode.MODidSelected, CommType.Nfc, "AddSpecificLabelData", "WaitForDevicePresent", "DataLogging", "DoneAndWaitForDeviceLeave")]
        [InlineData("SingleNfc", DeviceConfigurationMode.Normal, CommType.Nfc, "PrepareSystem", "ValidateDirectPrinterAfterOpenFile", "DoneAndWaitForDeviceLeave", "Stop")]
        public void TheProductionLinesFollowTheStationSettings(string line, DeviceConfigurationMode mode, CommType type, string step, string next, string otherStep, string otherNext)
        {
            _storage.ConfigurationMode = mode;
            _storage.CommunicationType = type;
            IAbstractStateMachineFactory factory = line == "Dali" ? new global::WorkflowStateMachineFactory2()
                : line == "Nfc" ? new global::DeviceWorkflowStateMachineFactory() : new global::ModeAwareStateMachineFactory();
            var machine = factory.GetStateMachine(_storage, false, false);
            factory.ModifyStateMachine(machine, _storage, false);

            AssertRunnable(machine);
            Assert.Equal(next, Next(machine, step));
            Assert.Equal(otherNext, Next(machine, otherStep));
        }

        /// <summary>
        /// A printer check the operator goes on from without a printer leads where its success
        /// does: the DALI line still loads its schedule, and the NFC line without batches waits
        /// for a device.
        /// </summary>
        [Theory]
        [InlineData("Dali", "LoadSchedule")]
        [InlineData("Nfc", "WaitForDevicePresent")]
        public void ASkippedPrinterCheckGoesOnToTheNextStep(string line, string next)
        {
            _storage.ConfigurationMode = DeviceConfigurationMode.Normal;
            IAbstractStateMachineFactory factory = line == "Dali" ? new global::WorkflowStateMachineFactory2() : (IAbstractStateMachineFactory)new global::DeviceWorkflowStateMachineFactory();
            var machine = factory.GetStateMachine(_storage, false, false);
            factory.ModifyStateMachine(machine, _storage, false);

            Assert.Equal(next, Next(machine, "ValidateDirectPrinterAfterOpenFile", TransitionType.OnSkip));
        }

        [Theory]
        [InlineData(false, false, "schedule.xml", "ExecuteSchedule", "InitializeCommunicationAfterFirstTime")]
        [InlineData(false, true, null, "ResetShortAddress", "CheckDevicePresent")]
        [InlineData(true, true, null, "ResetShortAddress", "InitializeFirstTimeCommunication")]
        public void TheDaliLineTakesItsShortcutsForLaterDevices(bool identifyAlways, bool checkPresent, string schedulerFile, string afterReading, string nextDevice)
        {
            _storage.WorkflowConfiguration.IdentifyAlways = identifyAlways;
            _storage.WorkflowConfiguration.CheckDevicePresent = checkPresent;
            _storage.SchedulerFileLocation = schedulerFile;
            var factory = new global::WorkflowStateMachineFactory2();
            var machine = factory.GetStateMachine(_storage, false, false);
            factory.ModifyStateMachine(machine, _storage, false);

            Assert.Equal(afterReading, Next(machine, "ReadFeatureData"));
            Assert.Equal(nextDevice, Next(machine, "DoneAndConnectNextDevice"));
        }

        [Theory]
        [InlineData("Nfc")]
        [InlineData("Simple")]
        public void TheOtherProductionLinesAreRunnable(string line)
        {
            IAbstractStateMachineFactory factory = line == "Nfc" ? (IAbstractStateMachineFactory)new global::NfcStateMachineFactory() : new global::SimpleStateMachineFactory();
            var machine = factory.GetStateMachine(_storage, false, false);
            factory.ModifyStateMachine(machine, _storage, false);

            AssertRunnable(machine);
        }
    }
}
