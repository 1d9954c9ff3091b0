using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.FileHandler;
using FeaturesHandler;
using FeaturesHandler.Activity;
using FeaturesHandler.FileHandler;
using FeaturesHandler.MasterFeatureHandler;
using Utility;

namespace Tests.FeaturesHandler
{
    /// <summary>
    /// The workflow's storage as the feature activities read and fill it.
    /// </summary>
    public class Storage : IOpenFileActivityContent, ICheckIfDeviceMatchesFileActivityContent, IConvertFeatureDataActivityContent,
        IInitializeFeaturesToWriteActivityContent, ISetFeatureWriteFlagsActivityContent, IWriteFeatureDataActivityContent,
        IVerifyFeatureDataActivityContent, IReadFeatureDataActivityContent, ILoadProjectFileActivityContent,
        ICreateLanralinFeatureActivityContent, ICreateMinDimLevel1To10VFeatureActivityContent,
        IReadLanralinValueActivityContent, IReadMinDimLevel1To10VActivityContent
    {
        public UserAction UserAction { get; set; }
        public event EventHandler StorageChangedEvent;
        public bool EarlierActivityFailed { get; set; }

        public ICommunicationManager CommunicationManager { get; set; } = global::CommLayer.CommunicationManager.Instance;
        public IDeviceLayer DevLayer { get; set; }
        public IFeaturesHandlerInitializers FeaturesHandlerInitializers { get; set; } = new FeaturesHandlerInitializers();
        public IDevice ReadDevice { get; set; }
        public IDevice WriteDevice { get; set; }
        public Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; } = new Dictionary<IDevice, LinkedList<IMasterFeatureHandler>>();
        public List<IFeatureInfo> FeaturesWrittenToDevice { get; set; } = new List<IFeatureInfo>();
        public ConfigurationType ConfigurationType { get; set; } = ConfigurationType.Batch;
        public string FileLocation { get; set; }
        public string EncryptedProjectFile { get; set; }
        public ProjectFile ProjectFile { get; set; }
        public bool SkipReloadingFile { get; set; }
        public bool FirstTimeOrBatchCanceled { get; set; }
        public SaveData FeatureConfigFileData { get; set; }
        public List<IFeatureSettings> ConvertedFeatureConfigFileData { get; set; }
        public List<IFeatureSettings> UnknownFeatures { get; set; }
        public List<IFeatureInfo> UnmappedFeatures { get; set; } = new List<IFeatureInfo>();
        public List<string> UnsupportedFeatures { get; } = new List<string>();
        public OemWriteProtection OemWriteProtection { get; set; }
        public bool CheckDeviceModel { get; set; } = true;
        public bool CalmeVioEnabled { get; set; }
        public bool WriteAndVerify { get; set; } = true;
        public List<ushort> InvalidDirtyBitsMemoryBanks { get; set; } = new List<ushort>();
        public int? LanralinValueToWrite { get; set; }
        public int? LightLevelToWrite { get; set; }
        public bool ShouldReadLanralinValue { get; set; } = true;
        public int ReadLanralinValue { get; set; }
        public bool ShouldReadMinDimLevel1To10V { get; set; } = true;
        public int ReadLightLevel { get; set; }
        public ExitCode LastExitCode { get; set; }
        public Tuple<string, string> StepAndGuiMessage { get; set; }
        public Tuple<string, string, object[]> StepAndGuiMessageParams { get; set; }
        public string Step { get; private set; }

        public void SetCurrentStep(string step) => Step = step;
    }
}
