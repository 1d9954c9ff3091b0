using System;
using System.IO;
using System.Xml;
using ActivitiesInterface;
using FeatureGenerics.ViewModel;
using FeaturesHandler.Export.FileHandler;
using Languages.Resources;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// Exports the features of the configured device as the input of CalmeVio: one XML file per
    /// device, named after its identifier, in the CalmeVio output folder of the workflow options.
    /// Without CalmeVio the step succeeds at once.
    /// </summary>
    public class CalmeVioInputExporterActivity : Activity
    {
        private readonly WorkflowStorage _storage;

        public CalmeVioInputExporterActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(CalmeVioInputExporterActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(CalmeVioInputExporterActivityStep), CalmeVioInputExporterActivityStep.ExportInput));
        }

        protected override void RunActivity()
        {
            if (!_storage.CalmeVioEnabled)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            string folder = _storage.WorkflowConfiguration.CalmeVioOutputLocation;
            try
            {
                // The folder is the one the workflow options name; the export does not make it.
                if (!Directory.Exists(folder))
                {
                    throw new DirectoryNotFoundException(folder);
                }
                string path = Path.Combine(folder, _storage.ReadDevice.Node.NodeInfo.GetDisplayableDeviceIdentifier() + ".xml");
                SerializedFeatureItemDataExporterFactory.CreateExporter(FileFormat.Xml).Export(_storage.SerializeDeviceFeatures(), path);
                InvokeLoggableEvent(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is XmlException)
            {
                string message = Languages.Languages.PrefixWithErrorNumber(ComponentStrings.WorkflowCore_Activity_CalmeVioInputExporterActivity_ErrorCreatingExportFile);
                InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
                _storage.LastExitCode = ExitCode.Failure;
                _storage.StepAndGuiMessage = new Tuple<string, string>(
                    Enum.GetName(typeof(CalmeVioInputExporterActivityStep), CalmeVioInputExporterActivityStep.ExportInput), message);
                FinishAsUnsuccessful();
                return;
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
