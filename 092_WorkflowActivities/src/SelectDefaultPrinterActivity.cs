using System;
using System.Drawing.Printing;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities
{
    /// <summary>
    /// Takes the system's default printer as the printer the labels go to. Without label printing
    /// there is nothing to select.
    /// </summary>
    public class SelectDefaultPrinterActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public SelectDefaultPrinterActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(SelectDefaultPrinterActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(LabelActivityStep), LabelActivityStep.SelectDefaultPrinter));
        }

        protected override void RunActivity()
        {
            if (!_storage.LabelPrintingEnablePrinter)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            // A new PrinterSettings names the default printer; it is valid only when one is installed.
            var settings = new PrinterSettings();
            if (!settings.IsValid || string.IsNullOrEmpty(settings.PrinterName))
            {
                _storage.LastExitCode = ExitCode.Failure;
                _storage.StepAndGuiMessage = new Tuple<string, string>(
                    Enum.GetName(typeof(LabelActivityStep), LabelActivityStep.AwaitUserToAcknowledgeError),
                    ((int)ErrorCode.SpecificErrorNoDefaultPrinter).ToString());
                FinishAsUnsuccessful();
                return;
            }

            _storage.LabelDataPrinter = settings.PrinterName;
            InvokeDone(new SuccessPurpose());
        }
    }
}
