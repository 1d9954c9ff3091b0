using System;
using System.Drawing.Printing;
using System.Linq;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities
{
    /// <summary>
    /// Checks that the printer the labels go to is still installed and ready. Without label
    /// printing there is nothing to check.
    /// </summary>
    public class ValidateDirectPrinterActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public ValidateDirectPrinterActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(ValidateDirectPrinterActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(LabelActivityStep), LabelActivityStep.ValidatePrinter));
        }

        protected override void RunActivity()
        {
            if (!_storage.LabelPrintingEnablePrinter)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            if (PrinterIsConnected(_storage.LabelDataPrinter))
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            _storage.LastExitCode = ExitCode.Failure;
            _storage.StepAndGuiMessage = new Tuple<string, string>(
                Enum.GetName(typeof(LabelActivityStep), LabelActivityStep.AwaitUserToAcknowledgeError),
                ((int)ErrorCode.SpecificErrorPrinterNotConnected).ToString());
            FinishAsUnsuccessful();
        }

        /// <summary>
        /// The name is looked up among the installed printers before it is set: a name that is
        /// not installed is refused.
        /// </summary>
        private static bool PrinterIsConnected(string printerName)
        {
            if (string.IsNullOrEmpty(printerName) || !PrinterSettings.InstalledPrinters.Cast<string>().Contains(printerName))
                return false;

            return new PrinterSettings { PrinterName = printerName }.IsValid;
        }
    }
}
