using System;
using System.Linq;
using ActivitiesInterface;
using FeatureGenerics;
using LblModule;
using WorkflowActivities.Storage;

namespace WorkflowActivities.MultiOneExpress
{
    /// <summary>
    /// Renders the label of the device just written: its name and, as the Express options ask,
    /// the LANRALIN current and 1-10V minimum dim level written, and the date. Without label
    /// printing there is no image to make.
    /// </summary>
    public class ExpressGenerateLabelImageActivity : Activity
    {
        private readonly MultiOneExpressStorage _storage;

        public ExpressGenerateLabelImageActivity(MultiOneExpressStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(ExpressGenerateLabelImageActivity);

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

            var labelData = _storage.LabelData;
            labelData.Clear();
            labelData[LabelContentItem.Line1] = _storage.WriteDevice.DisplayName;
            if (_storage.LabelPrintingPrintLanralinCurrent && _storage.LanralinValueToWrite.HasValue)
                labelData[LabelContentItem.Line2] = _storage.LanralinValueToWrite + " " + FeatureGenericStrings.ViewModel_MilliAmpere;
            if (_storage.LabelPrintingPrintMinDimLevel && _storage.LightLevelToWrite.HasValue)
                labelData[LabelContentItem.Line3] = _storage.LightLevelToWrite + " " + FeatureGenericStrings.ViewModel_Percentage;
            if (_storage.LabelPrintingPrintDate)
                labelData[LabelContentItem.Line4] = DateTime.Now.ToShortDateString();

            var labelModule = new LabelModule(new LabelSettings());
            _storage.LabelImage = labelModule.CreateLabel(labelModule.GetLabels().First(), labelData.Keys.ToList(), labelData);
            if (_storage.LabelImage == null)
            {
                _storage.LastExitCode = ExitCode.Failure;
                _storage.StepAndGuiMessage = new Tuple<string, string>(
                    Enum.GetName(typeof(LabelActivityStep), LabelActivityStep.AwaitUserToAcknowledgeError),
                    ((int)ErrorCode.DeviceLayerError).ToString());
                FinishAsUnsuccessful();
                return;
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
