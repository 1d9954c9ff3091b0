using System;
using DatabaseHandler;
using NetworkLayout;

namespace NfcCommunication
{
    /// <summary>
    /// Discovery on NFC: the tag in the reader's field is the one device. Discover puts a node for
    /// it under the root once its layout has been read; Identify names that node after the
    /// catalogue's device whose id the tag's header carries.
    /// </summary>
    internal class DiscoverService
    {
        private readonly INfcMemoryManager _memoryManager;
        private DeviceNode _device;

        public DiscoverService(INfcMemoryManager memoryManager)
        {
            _memoryManager = memoryManager;
        }

        public event EventHandler DiscoveryDone;

        public event EventHandler IdentifyDone;

        public void Discover(NetworkNode rootNode)
        {
            rootNode.ClearNodes();
            _device = null;
            if (_memoryManager.DeviceId.HasValue)
            {
                // The node takes the layout the initialization read into the root.
                _device = new DeviceNode(rootNode.Type) { NodeInfo = new NfcNodeInfo(), MemorybankType = rootNode.MemorybankType, SupportsSubMemoryBanks = rootNode.SupportsSubMemoryBanks };
                rootNode.AddNode(_device);
            }
            DiscoveryDone?.Invoke(this, EventArgs.Empty);
        }

        public void Identify()
        {
            if (_device != null)
            {
                var device = SqliteDatabaseHandler.Instance.GetDeviceInformationByDeviceId(_memoryManager.DeviceId.Value);
                _device.Name = device.Name;
                _device.Version = device.Version;
                _device.NameRead = _device.VersionRead = device.Name != null;
            }
            IdentifyDone?.Invoke(this, EventArgs.Empty);
        }
    }
}
