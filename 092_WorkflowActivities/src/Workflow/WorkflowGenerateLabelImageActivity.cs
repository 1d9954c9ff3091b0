using System;
using System.Linq;
using ActivitiesInterface;
using LblModule;
using WorkflowActivities.Storage;
using ComponentStrings = Languages.Resources.ComponentStrings;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// Renders the label data of the device on the label to print. Without label printing there
    /// is no image to make.
    /// </summary>
    public class WorkflowGenerateLabelImageActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public WorkflowGenerateLabelImageActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(WorkflowGenerateLabelImageActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(LabelActivityStep), LabelActivityStep.GenerateLabelImage));
        }

        protected override void RunActivity()
        {
            if (!_storage.LabelPrintingEnablePrinter)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            var labelModule = new LabelModule(new LabelSettings());
            _storage.LabelImage = labelModule.CreateLabel(labelModule.GetLabels().First(), _storage.LabelData.Keys.ToList(), _storage.LabelData);
            if (_storage.LabelImage == null)
            {
                _storage.LastExitCode = ExitCode.Failure;
                _storage.StepAndGuiMessage = new Tuple<string, string>(
                    Enum.GetName(typeof(LabelActivityStep), LabelActivityStep.AwaitUserToAcknowledgeError),
                    Languages.Languages.PrefixWithErrorNumber(ComponentStrings.GenerateLabelImageActivity_LabelCannotBeCreated));
                FinishAsUnsuccessful();
                return;
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
