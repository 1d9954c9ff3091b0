using System;
using System.Linq;
using ActivitiesInterface;
using CommLayerInterface;
using WorkflowActivities.Generic;
using WorkflowActivities.Storage;

namespace WorkflowActivities.MultiOneBasic
{
    /// <summary>
    /// Prepares a read or write run of the Basic and Express flows: the algorithm policy of the
    /// system and the catalogue databases are checked, then the one NFC reader connected is
    /// selected and connected, and the run communicates over NFC. Whether a reader is connected is
    /// left in the storage for the user interface. The user can retry after plugging in a reader.
    /// </summary>
    public class PrepareBasicSystemActivity : Activity
    {
        private readonly MultiOneBasicStorage _storage;

        public PrepareBasicSystemActivity(MultiOneBasicStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(PrepareBasicSystemActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.CheckPolicy));
        }

        protected override void RunActivity()
        {
            if (!ConversionWrapper.ConversionWrapper.ValidateAlgorithmPolicy())
            {
                FinishAsUnsuccessful(ExitCode.Failure, ErrorCode.FailedPolicyError);
                return;
            }

            _storage.SetCurrentStep(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.CheckDatabase));
            if (!DatabaseHandler.DatabaseHandler.ValidateDatabaseConnections())
            {
                FinishAsUnsuccessful(ExitCode.Failure, ErrorCode.FailedDatabaseError);
                return;
            }

            _storage.SetCurrentStep(Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.ConnectInterface));
            var layer = _storage.CommunicationManager.SwitchToProtocol(CommType.Nfc);
            var ports = layer.GetCommunicationHandler().GetConnectedPorts();
            _storage.DeviceConnected = ports.Length > 0;
            if (ports.Length == 0)
            {
                FinishAsUnsuccessful(ExitCode.InitializeNfcFailure, ErrorCode.SpecificErrorNoInterfacesConnected);
                return;
            }
            if (ports.Length > 1)
            {
                FinishAsUnsuccessful(ExitCode.InitializeNfcFailure, ErrorCode.FailedMultipleInterfacesConnected);
                return;
            }

            // The reader is chosen in the settings the way the user would: its interface, and
            // the port under it where the interface has ports.
            var settings = layer.Settings;
            var interfaces = settings.Groups[0].Values[0];
            var port = ports[0].Name;
            interfaces.ChosenValue = interfaces.Items.First(i => i.Items == null ? i.Name == port : i.Items[0].Items.Any(p => p.Name == port));
            if (interfaces.ChosenValue.Items != null)
                interfaces.ChosenValue.Items[0].ChosenValue = interfaces.ChosenValue.Items[0].Items.First(p => p.Name == port);
            layer.Settings = settings;

            if (layer.Connect() != InterfaceConnectionStatus.CONNECTED)
            {
                _storage.DeviceConnected = false;
                FinishAsUnsuccessful(ExitCode.InitializeNfcFailure, ErrorCode.SpecificErrorNoInterfacesConnected);
                return;
            }

            _storage.CommunicationType = CommType.Nfc;
            InvokeDone(new SuccessPurpose());
        }

        private void FinishAsUnsuccessful(ExitCode exitCode, ErrorCode errorCode)
        {
            _storage.LastExitCode = exitCode;
            _storage.StepAndGuiMessage = new Tuple<string, string>(
                Enum.GetName(typeof(PrepareSystemActivityStep), PrepareSystemActivityStep.Error), ((int)errorCode).ToString());
            FinishAsUnsuccessful();
        }
    }
}
