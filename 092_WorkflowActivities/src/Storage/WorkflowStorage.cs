using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using DevLayer;
using DevLayer.Activity;
using FeatureGenerics.DataHandler;
using FeatureGenerics.FileHandler;
using FeaturesHandler;
using FeaturesHandler.Activity;
using FeaturesHandler.FileHandler;
using FeaturesHandler.MasterFeatureHandler;
using Scheduler;
using Scheduler.Activity;
using Security.Activity;
using Traceability.Activity;
using Utility;
using WorkflowDataHandler;

namespace WorkflowActivities.Storage
{
    /// <summary>
    /// What the steps of a workflow share: the device read and written, the features, the
    /// options, the last outcome and the user's answer. Every step takes it as its content.
    /// </summary>
    public partial class WorkflowStorage : IWaitForDeviceActivityBaseContent, IResetShortAddressActivityContent,
        IInitializeFinalizeCommunicationActivityContent, IIdentifyDeviceActivityContent, IAccessLevelActivityContent,
        ILogDevicePropertiesActivityContent, IIdenticalDeviceComparisonActivityContent, ICheckIfDevicePresentActivityContent,
        IOpenFileActivityContent, IWriteFeatureDataActivityContent, IVerifyFeatureDataActivityContent,
        IReadFeatureDataActivityContent, ISetFeatureWriteFlagsActivityContent, IConvertFeatureDataActivityContent,
        ICheckIfDeviceMatchesFileActivityContent, IReadLanralinValueActivityContent, IReadMinDimLevel1To10VActivityContent,
        IInitializeFeaturesToWriteActivityContent, ICreateLanralinFeatureActivityContent,
        ICreateMinDimLevel1To10VFeatureActivityContent, ILoadScheduleFileActivityContent, IExecuteScheduleActivityContent,
        ICheckScheduleFileActivityContent, IHandleOwpActivityContent, ITraceabilityActivityContent, ILoadProjectFileActivityContent
    {
        private UserAction _userAction;
        private Tuple<string, string> _stepAndGuiMessage;
        private Tuple<string, string, object[]> _stepAndGuiMessageParams;

        public event EventHandler StorageChangedEvent;

        /// <summary>
        /// Setting the user's answer is the change a step waiting for the user listens for.
        /// </summary>
        public UserAction UserAction
        {
            get { return _userAction; }
            set
            {
                _userAction = value;
                OnStorageChanged();
            }
        }

        public bool EarlierActivityFailed { get; set; }

        /// <summary>
        /// Set when the program closes: the run's stop then waits for no answer and ends the
        /// communication services.
        /// </summary>
        public bool ShuttingDown { get; set; }

        public ApplicationProfile ApplicationProfile { get; set; }

        public ICommunicationManager CommunicationManager { get; set; } = global::CommLayer.CommunicationManager.Instance;

        public IDeviceLayer DevLayer { get; set; } = DeviceLayer.GetInstance;

        public IFeaturesHandlerInitializers FeaturesHandlerInitializers { get; set; } = new FeaturesHandlerInitializers();

        public CommType CommunicationType { get; set; }

        public byte? CommunicationAddress { get; set; }

        public DeviceConfigurationMode ConfigurationMode { get; set; }

        public ConfigurationType ConfigurationType { get; set; }

        public WorkflowConfiguration WorkflowConfiguration { get; set; } = new WorkflowConfiguration();

        public bool CommissionAll => WorkflowConfiguration.CommissionAll;

        public bool MultipleDeviceConfiguring => WorkflowConfiguration.MultipleDeviceConfiguring;

        public bool WriteAndVerify => WorkflowConfiguration.WriteAndVerify;

        public bool CheckDeviceModel => WorkflowConfiguration.CheckDeviceModel;

        public bool CalmeVioEnabled => WorkflowConfiguration.CalmeVioEnabled;

        public bool DaliFactoryNew => WorkflowConfiguration.DaliFactoryNew;

        public bool IdentifyOnly { get; set; }

        public bool DataLoggingEnabled { get; set; }

        public bool DataLoggingReadDevicePropertiesEnabled { get; set; }

        public string SelectedLanguage { get; set; }

        public string FileLocation { get; set; }

        public string EncryptedProjectFile { get; set; }

        public bool SkipReloadingFile { get; set; }

        public ProjectFile ProjectFile { get; set; }

        public bool FirstTimeOrBatchCanceled { get; set; }

        public SaveData FeatureConfigFileData { get; set; }

        public OemWriteProtection OemWriteProtection { get; set; }

        public string SchedulerFileLocation { get; set; }

        public string SingleShotSchedulerFileLocation { get; set; }

        public Dictionary<ScheduleFileTypes, Schedule> Schedules { get; set; } = new Dictionary<ScheduleFileTypes, Schedule>();

        public bool ScheduleOutputEnabled { get; set; }

        public SupportedDevicesCollection SupportedDevicesCollection { get; set; }

        public Dictionary<string, string> UnsupportedDevices { get; } = new Dictionary<string, string>();

        public List<string> UnsupportedFeatures { get; } = new List<string>();

        public List<string> UniqueDeviceIds { get; } = new List<string>();

        public uint BatchProgress { get; set; }

        public IDevice ReadDevice { get; set; }

        public IDevice WriteDevice { get; set; }

        public Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; } = new Dictionary<IDevice, LinkedList<IMasterFeatureHandler>>();

        public List<IFeatureInfo> FeaturesWrittenToDevice { get; set; } = new List<IFeatureInfo>();

        public List<IFeatureInfo> FeatureInfos { get; } = new List<IFeatureInfo>();

        public List<IFeatureSettings> ConvertedFeatureConfigFileData { get; set; }

        public List<IFeatureSettings> UnknownFeatures { get; set; }

        public List<IFeatureInfo> UnmappedFeatures { get; set; } = new List<IFeatureInfo>();

        public List<ushort> InvalidDirtyBitsMemoryBanks { get; set; } = new List<ushort>();

        /// <summary>
        /// The user's choice to read the LANRALIN current of the next device.
        /// </summary>
        public bool ReadLanralinValue { get; set; }

        public bool ShouldReadLanralinValue => ReadLanralinValue;

        public bool ShouldReadMinDimLevel1To10V { get; set; }

        /// <summary>
        /// The LANRALIN current the last read gave.
        /// </summary>
        public int? LanralinValue { get; set; }

        public int? ReadLightLevel { get; set; }

        public int? LanralinValueToWrite { get; set; }

        public int? LightLevelToWrite { get; set; }

        public ExitCode LastExitCode { get; set; }

        /// <summary>
        /// The step a running activity reports.
        /// </summary>
        public string CurrentActivityStep { get; private set; }

        /// <summary>
        /// The message of a step for the user; the texts of the Express program are error codes.
        /// </summary>
        public string GuiMessage { get; set; }

        public object[] GuiMessageParams { get; set; }

        /// <summary>
        /// A step and its message for the user; the message is what GuiMessage shows.
        /// </summary>
        public Tuple<string, string> StepAndGuiMessage
        {
            get { return _stepAndGuiMessage; }
            set
            {
                _stepAndGuiMessage = value;
                GuiMessage = value?.Item2;
                GuiMessageParams = null;
                OnStorageChanged();
            }
        }

        public Tuple<string, string, object[]> StepAndGuiMessageParams
        {
            get { return _stepAndGuiMessageParams; }
            set
            {
                _stepAndGuiMessageParams = value;
                GuiMessage = value?.Item2;
                GuiMessageParams = value?.Item3;
                OnStorageChanged();
            }
        }

        int IReadLanralinValueActivityContent.ReadLanralinValue
        {
            set { LanralinValue = value; }
        }

        int IReadMinDimLevel1To10VActivityContent.ReadLightLevel
        {
            set { ReadLightLevel = value; }
        }

        public void SetCurrentStep(string step)
        {
            CurrentActivityStep = step;
            OnStorageChanged();
        }

        protected void OnStorageChanged()
        {
            StorageChangedEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
