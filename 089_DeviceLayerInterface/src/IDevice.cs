using System;
using System.Collections.Generic;
using CommLayerInterface;
using NetworkLayout;
using Utility;

namespace DeviceLayerInterface
{
    /// <summary>
    /// A device found on the network: its features, properties and access levels, and the
    /// communication session with it.
    /// </summary>
    public interface IDevice : ICloneable
    {
        event EventHandler DeviceInitializedEvent;

        event EventHandler<DataChangedEventArgs> DiagnosticsReadDone;

        event EventHandler AccessLevelSet;

        event EventHandler<StatusEventArgs> CommInitializationDone;

        event EventHandler<StatusEventArgs> CommFinalizationDone;

        event EventHandler FinalizeMemorybankWriteDone;

        NetworkNode Node { get; }

        string DisplayName { get; }

        /// <summary>
        /// True while the device's firmware is being updated; it is then not to be read or written.
        /// </summary>
        bool IsInUpdateMode { get; }

        string Version { get; }

        string MbContent { get; }

        string DiagnosticsFileContent { get; }

        List<IFeatureSettings> Features { get; }

        IDeviceProperties DeviceProperties { get; }

        bool HasFeature(string featureId, int? featureIdExtension = null);

        string GetFeatureScriptId(string featureId, int? featureIdExtension = null);

        IList<DiagnosticsLegacyValue> GetDiagnosticsStructure();

        void LoadDiagnosticsValues(IList<DiagnosticsLegacyValue> structure);

        void LoadDeviceValues(bool isAborted = false);

        void AbortLoadDevices();

        void SetDeviceNode(DeviceNode node);

        void SetAccessLevelsInAccessControl();

        void SetDefaultAccessLevel();

        void SetAccessLevel(int id);

        void SetAccessLevel(string name);

        void InitializeCommunication(ReadWriteStatus status, List<ushort> featuresToWrite = null,
            List<ushort> writableMemoryBanks = null);

        void FinalizeCommunication();

        void FinalizeMemorybankWrite();

        bool FinalizeMemorybankWriteRequired();
    }
}
