using System;
using System.Collections.Generic;
using System.Linq;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;
using Utility;

namespace Tests.FeaturesHandler
{
    /// <summary>
    /// A device as the device layer hands it to the features handler: its node, name, version,
    /// properties, the features it reports and the script id of each.
    /// </summary>
    public class TestDevice : IDevice
    {
        public TestDevice(NetworkNode node, params IFeatureSettings[] features)
        {
            Node = node;
            Features = features.ToList();
        }

        public event EventHandler DeviceInitializedEvent;
        public event EventHandler<DataChangedEventArgs> DiagnosticsReadDone;
        public event EventHandler AccessLevelSet;
        public event EventHandler<StatusEventArgs> CommInitializationDone;
        public event EventHandler<StatusEventArgs> CommFinalizationDone;
        public event EventHandler FinalizeMemorybankWriteDone;

        public NetworkNode Node { get; }
        public string DisplayName { get; set; } = "Driver";
        public string Version { get; set; } = "1.0";
        public bool IsInUpdateMode => false;
        public string MbContent => string.Empty;
        public string DiagnosticsFileContent => string.Empty;
        public List<IFeatureSettings> Features { get; }
        public IDeviceProperties DeviceProperties { get; set; } = new DeviceProperties();
        public Dictionary<string, string> ScriptIds { get; } = new Dictionary<string, string>();

        public bool HasFeature(string featureId, int? featureIdExtension = null) =>
            Features.Any(f => f.FeatureId == featureId && f.FeatureIdExtension == featureIdExtension);

        public string GetFeatureScriptId(string featureId, int? featureIdExtension = null) =>
            ScriptIds.TryGetValue(featureId, out var scriptId) ? scriptId : string.Empty;

        public object Clone() => MemberwiseClone();
        public IList<DiagnosticsLegacyValue> GetDiagnosticsStructure() => new List<DiagnosticsLegacyValue>();
        public void LoadDiagnosticsValues(IList<DiagnosticsLegacyValue> structure) { }
        public void LoadDeviceValues(bool isAborted = false) { }
        public void AbortLoadDevices() { }
        public void SetDeviceNode(DeviceNode node) { }
        public void SetAccessLevelsInAccessControl() { }
        public void SetDefaultAccessLevel() { }
        public void SetAccessLevel(int id) { }
        public void SetAccessLevel(string name) { }
        /// <summary>
        /// Whether the device reports, a moment later, that its communication is initialized.
        /// </summary>
        public bool AnswersInitialization { get; set; }

        public void InitializeCommunication(ReadWriteStatus status, List<ushort> featuresToWrite = null, List<ushort> writableMemoryBanks = null)
        {
            if (AnswersInitialization)
                System.Threading.Tasks.Task.Delay(50).ContinueWith(t => CommInitializationDone?.Invoke(this, new StatusEventArgs(true)));
        }

        public void FinalizeCommunication() { }
        public void FinalizeMemorybankWrite() { }
        public bool FinalizeMemorybankWriteRequired() => false;
        public override string ToString() => DisplayName;
    }
}
