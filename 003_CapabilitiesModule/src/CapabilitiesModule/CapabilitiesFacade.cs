using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;
using Utility.Types;

namespace CapabilitiesModule
{
    /// <summary>
    /// Reads what a device can do: the versions of its capability banks, then (except for an OEM
    /// write protection read) the features they give, then its properties, and raises
    /// <see cref="InitializationDone"/> once all is read. A device that does not answer a read of
    /// its memory bank 0 fails at once; an aborted read ends as cancelled.
    /// </summary>
    public class CapabilitiesFacade
    {
        private const ushort MEMORYBANK_0 = 0;

        private readonly DeviceNode _node;
        private readonly DeviceProperties _deviceProperties;
        private readonly ICommunicationManager _commManager;
        private CancellationToken _cancellationToken = new CancellationToken();
        private CapabilitiesMode _mode;
        private MemoryBankVersionReader _versionReader;
        private FeatureDeterminer _featureDeterminer;
        private DevicePropertiesLoader _propertiesLoader;

        public CapabilitiesFacade(DeviceNode node, DeviceProperties deviceProperties, ICommunicationManager commManager)
        {
            _node = node;
            _deviceProperties = deviceProperties;
            _commManager = commManager;
            Features = new List<FeatureResult>();
        }

        public event EventHandler<StatusEventArgs> InitializationDone;

        public List<FeatureResult> Features { get; private set; }

        public void Initialize(ReadWriteStatus status, CapabilitiesMode mode)
        {
            _mode = mode;
            _cancellationToken = new CancellationToken();
            _commManager.DataContainerRead(_node, MEMORYBANK_0, 0, 1, OnMemoryBank0Read);
        }

        public void AbortLoadDevices()
        {
            _cancellationToken.IsCancellationRequested = true;
        }

        private void OnMemoryBank0Read(CommunicationMessage message)
        {
            if (message.Result != Result.Success)
            {
                OnInitializationDone(false);
                return;
            }

            _versionReader = new MemoryBankVersionReader(_node, _commManager, _cancellationToken);
            _versionReader.VersionsRead += OnVersionsRead;
            _versionReader.ReadMemoryBankVersions(_mode);
        }

        private void OnVersionsRead(object sender, EventArgs e)
        {
            _versionReader.VersionsRead -= OnVersionsRead;
            if (_mode == CapabilitiesMode.OemWriteProtection)
            {
                LoadProperties();
                return;
            }

            _featureDeterminer = new FeatureDeterminer(_node, _commManager, _versionReader.MemoryBankVersions, _cancellationToken);
            _featureDeterminer.FeaturesChanged += OnFeaturesDetermined;
            _featureDeterminer.BeginReadingCapabilities();
        }

        private void OnFeaturesDetermined(object sender, EventArgs e)
        {
            _featureDeterminer.FeaturesChanged -= OnFeaturesDetermined;
            Features = _featureDeterminer.FeatureResults ?? new List<FeatureResult>();
            LoadProperties();
        }

        private void LoadProperties()
        {
            if (_cancellationToken.IsCancellationRequested)
            {
                OnInitializationDone(false);
                return;
            }

            _propertiesLoader = new DevicePropertiesLoader(_node, _commManager, _versionReader.MemoryBankVersions, _cancellationToken, _mode);
            _propertiesLoader.PropertiesLoaded += OnPropertiesLoaded;
            _propertiesLoader.SetDeviceProperties(_deviceProperties);
        }

        private void OnPropertiesLoaded(object sender, EventArgs e)
        {
            _propertiesLoader.PropertiesLoaded -= OnPropertiesLoaded;
            OnInitializationDone(!_cancellationToken.IsCancellationRequested);
        }

        private void OnInitializationDone(bool result)
        {
            InitializationDone?.Invoke(this, new StatusEventArgs(result, _cancellationToken.IsCancellationRequested));
        }
    }
}
