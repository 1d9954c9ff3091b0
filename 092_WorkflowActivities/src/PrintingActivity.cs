using System;
using System.Drawing.Printing;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace WorkflowActivities
{
    /// <summary>
    /// Prints the label image of the device on the label printer. Without label printing there
    /// is nothing to print.
    /// </summary>
    public class PrintingActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public PrintingActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(PrintingActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(LabelActivityStep), LabelActivityStep.Print));
        }

        protected override void RunActivity()
        {
            if (!_storage.LabelPrintingEnablePrinter)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            try
            {
                using (var document = new PrintDocument())
                {
                    document.PrinterSettings.PrinterName = _storage.LabelDataPrinter;
                    document.PrintPage += (sender, e) => e.Graphics.DrawImage(_storage.LabelImage, e.PageBounds.Location);
                    document.Print();
                }
            }
            catch (Exception ex)
            {
                InvokeLoggableEvent(ex.Message, LoggableEventArgs.Levels.Error);
                _storage.LastExitCode = ExitCode.Failure;
                _storage.StepAndGuiMessage = new Tuple<string, string>(
                    Enum.GetName(typeof(LabelActivityStep), LabelActivityStep.AwaitUserToAcknowledgeError),
                    ((int)ErrorCode.PrintingError).ToString());
                FinishAsUnsuccessful();
                return;
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
