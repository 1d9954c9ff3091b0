using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using ActivitiesInterface;
using Languages.Resources;
using WorkflowActivities.Storage;
using WorkflowDataHandler;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// Writes the data logging file of the device handled: its information, its features, the
    /// result of its configuration and the options of the workflow, one file per device in the
    /// data logging folder. Without data logging the step succeeds at once.
    /// </summary>
    public class DataLoggingActivity : Activity
    {
        private const byte DATALOGGING_VERSION = 1;

        private readonly WorkflowStorage _storage;

        public DataLoggingActivity(WorkflowStorage storage, bool waitForUserInput) : base(storage, waitForUserInput)
        {
            _storage = storage;
        }

        public override string Name => nameof(DataLoggingActivity);

        protected override void ResetActivity()
        {
            _storage.SetCurrentStep(Enum.GetName(typeof(DataLoggingActivityStep), DataLoggingActivityStep.WriteDataLoggingFile));
        }

        protected override void RunActivity()
        {
            if (!_storage.DataLoggingEnabled)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            if (string.IsNullOrEmpty(_storage.DataLoggingFolder))
            {
                Fail(WorkflowStrings.WorkflowConfigurator_DataLoggingFolderNotSet);
                return;
            }

            try
            {
                Directory.CreateDirectory(_storage.DataLoggingFolder);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                Fail(WorkflowStrings.WorkflowConfigurator_UnableToCreateDataLoggingFileDataFolder);
                return;
            }

            Datalogging datalogging = CreateDatalogging();
            string path = Path.Combine(_storage.DataLoggingFolder,
                string.Format(CultureInfo.InvariantCulture, "{0}_{1:yyyyMMdd_HHmmss}.xml", datalogging.Device.DeviceInfo.DeviceIdentifier, DateTime.Now));
            try
            {
                // A log once written is never overwritten.
                using (var stream = new FileStream(path, FileMode.CreateNew))
                {
                    new XmlSerializer(typeof(Datalogging)).Serialize(stream, datalogging);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException || e is InvalidOperationException)
            {
                Fail(WorkflowStrings.DataLoggingView_SavingFailed);
                return;
            }

            InvokeLoggableEvent(path);
            InvokeDone(new SuccessPurpose());
        }

        private Datalogging CreateDatalogging()
        {
            var datalogging = new Datalogging { Version = DATALOGGING_VERSION };
            DataloggingDeviceInfo deviceInfo = datalogging.Device.DeviceInfo;
            var device = _storage.ReadDevice;
            if (device != null)
            {
                deviceInfo.DeviceName = device.DisplayName;
                deviceInfo.DeviceVersion = device.Version;
                var nodeInfo = device.Node?.NodeInfo;
                if (nodeInfo != null)
                {
                    deviceInfo.HardwareVersion = nodeInfo.GetDisplayableHardwareVersion();
                    deviceInfo.FirmwareRevision = nodeInfo.GetDisplayableFirmwareVersion();
                    deviceInfo.DeviceIdentifier = nodeInfo.GetDisplayableDeviceIdentifier();
                    deviceInfo.TwelveNc = nodeInfo.GetDisplayableTwelveNumberedCode();
                }
            }

            var features = _storage.SerializeDeviceFeatures();
            if (features.Any())
            {
                datalogging.Device.Features = new SerializedFeatureItemDataXmlExporter().Export(features).Cast<XmlNode>().ToArray();
            }

            WorkflowConfiguration options = _storage.WorkflowConfiguration;
            DataloggingConfigurationData data = datalogging.Device.ConfigurationData;
            data.DateTime = DateTime.Now.ToString("s", CultureInfo.InvariantCulture);
            data.SchedulerFile = _storage.SchedulerFileLocation;
            data.FeatureFileLocation = _storage.FileLocation;
            // A step that failed, was skipped or cancelled before this one leaves the device
            // unconfigured.
            data.ConfigurationResult = _storage.EarlierActivityFailed ? ConfigurationResult.Failure : ConfigurationResult.Success;
            data.Protocol = _storage.CommunicationType;
            if (_storage.ConfigurationMode == DeviceConfigurationMode.Data_Logging)
            {
                data.BatchInfo = new DataloggingBatchInfo { BatchSize = _storage.BatchSize, BatchProgress = _storage.BatchProgress };
            }
            data.WorkflowConfiguration = new DataloggingWorkflowConfiguration
            {
                Verify = options.WriteAndVerify.ToString(),
                IdentifyAlways = options.IdentifyAlways.ToString(),
                MultiDevice = options.MultipleDeviceConfiguring.ToString(),
                CommissionAll = options.CommissionAll.ToString(),
                CheckDevicemodel = options.CheckDeviceModel.ToString(),
                DaliFactoryNew = options.DaliFactoryNew.ToString(),
                CheckDevicePresent = options.CheckDevicePresent.ToString()
            };
            return datalogging;
        }

        private void Fail(string message)
        {
            message = Languages.Languages.PrefixWithErrorNumber(message);
            InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
            _storage.LastExitCode = ExitCode.Failure;
            _storage.StepAndGuiMessage = new Tuple<string, string>(
                Enum.GetName(typeof(DataLoggingActivityStep), DataLoggingActivityStep.WriteDataLoggingFile), message);
            FinishAsUnsuccessful();
        }
    }
}
