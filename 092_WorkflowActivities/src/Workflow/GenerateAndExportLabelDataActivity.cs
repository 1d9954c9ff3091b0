using System;
using System.Globalization;
using System.IO;
using System.Linq;
using ActivitiesInterface;
using FeatureGenerics.ViewModel;
using LblModule;
using WorkflowActivities.Storage;
using WorkflowDataHandler;
using ComponentStrings = Languages.Resources.ComponentStrings;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// Generates the label data of the device just configured (its name, version, the date and
    /// the batch's specific label data) and exports it as a CSV file to the label data folder.
    /// </summary>
    public class GenerateAndExportLabelDataActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public GenerateAndExportLabelDataActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(GenerateAndExportLabelDataActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(LabelActivityStep), LabelActivityStep.GenerateLabelData));
        }

        protected override void RunActivity()
        {
            if (!_storage.LabelDataEnabled)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            var device = _storage.WriteDevice;
            if (device == null)
            {
                Fail(ComponentStrings.WorkflowCore_Activity_GenerateAndExportLabelDataActivity_UnableToGenerateLabelData);
                return;
            }

            _storage.LabelData.Clear();
            _storage.LabelData[LabelContentItem.Line1] = device.DisplayName;
            _storage.LabelData[LabelContentItem.Line2] = device.Version;
            _storage.LabelData[LabelContentItem.Line3] = DateTime.Now.ToShortDateString();
            if (!string.IsNullOrEmpty(_storage.SpecificLabelData))
                _storage.LabelData[LabelContentItem.Line4] = _storage.SpecificLabelData;

            _storage.SetCurrentStep(Enum.GetName(typeof(LabelActivityStep), LabelActivityStep.ExportLabelData));
            if (string.IsNullOrEmpty(_storage.LabelDataFolder) || !Directory.Exists(_storage.LabelDataFolder))
            {
                Fail(ComponentStrings.WorkflowCore_Activity_GenerateAndExportLabelDataActivity_UnableToExportLabelData);
                return;
            }

            try
            {
                // One file a device, named by the time of the export; the exporter adds ".csv".
                var file = Path.Combine(_storage.LabelDataFolder, DateTime.Now.ToString("yyyyMMdd_HHmmss_fff", CultureInfo.InvariantCulture));
                SerializedFeatureItemDataExporterFactory.CreateExpoter(FileFormat.CSV).Export(
                    _storage.LabelData.Select(item => new SerializedFeatureItemData(item.Key.ToString(), item.Value)).ToList(), file);
            }
            catch (Exception ex)
            {
                InvokeLoggableEvent(ex.Message, LoggableEventArgs.Levels.Error);
                Fail(ComponentStrings.WorkflowCore_Activity_GenerateAndExportLabelDataActivity_UnableToExportLabelData);
                return;
            }

            InvokeDone(new SuccessPurpose());
        }

        private void Fail(string message)
        {
            _storage.LastExitCode = ExitCode.Failure;
            _storage.StepAndGuiMessage = new Tuple<string, string>(
                Enum.GetName(typeof(LabelActivityStep), LabelActivityStep.AwaitUserToAcknowledgeError),
                Languages.Languages.PrefixWithErrorNumber(message));
            FinishAsUnsuccessful();
        }
    }
}
