using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using static CommLayer.DataCollector;
using CommLayerInterface;
using DeviceLayerInterface;
using DevLayer.Properties;
using NetworkLayout;
using Utility;
using DatabaseHandler;
using DaliCommunicationModule;
using NfcCommunication;

namespace DevLayer
{
    /// <summary>
    /// This class represents the DeviceLayer and is the main entry point to all devices available in a system.
    /// <para/>
    /// Build with Singleton-pattern that ensures only one instance per Dali system instance is loaded.
    /// Access to Gateway and Dali devices.
    /// </summary>
    public class DeviceLayer : IDeviceLayer
    {
        #region resources

        /// <summary>
        /// Instance used for lock object.
        /// </summary>
        private static readonly object _lockObject = new object();

        #endregion resources

        #region fields

        /// <summary>
        /// Singleton-instance of DevLayer.
        /// </summary>
        private static volatile DeviceLayer _devLayer;

        /// <summary>
        /// The point to the CommunicationLayer that handles all communication with DALI gateways
        /// </summary>
        private readonly ICommunicationManager _commManager;

        /// <summary>
        /// Dictionary of physical generated devices
        /// </summary>
        private readonly Dictionary<CommType, Dictionary<NetworkNode, IDevice>> _physicalDevices;

        /// <summary>
        /// Dictionary of virtual generated devices
        /// </summary>
        private readonly Dictionary<CommType, Dictionary<NetworkNode, IDevice>> _virtualDevices;

        /// <summary>
        /// The currently selected IDevice
        /// </summary>
        private readonly Dictionary<CommType, IDevice> _selectedDevice;

        /// <summary>
        /// the interface to load memory banks.
        /// </summary>
        private readonly IMemoryBankLoader _mbLoader;

        /// <summary>
        /// <para>Ensures commissioning short address is correct, that all the devices are visible and called in the correct order.</para>
        /// </summary>
        private readonly AddressAssigner _shortAddressHandler;

        /// <summary>
        /// a queue of devices to be loaded
        /// </summary>
        private Queue<IDevice> _physicalDevicesToLoad;

        /// <summary>
        /// the device previoulsy selected in {SelectedDevice}. 
        /// Used to match IDevice and NetworkNode on SelectedDevice only so that we don’t change it when not needed.
        /// </summary>
        private IDevice _previousDevice;

        /// <summary>
        /// <para>If true is an indicator that no additional devices should be loaded.</para>
        /// <para>Is used when starting reading device layer this can be interrupted by other commands. So when abortion is true, no further data will be collected</para>
        /// </summary>
        private bool _isAborted;

        /// <summary>
        /// <para>Patch to prevent too much GUI and USER_INTERFACE_BASIC types, MONE-1637</para>
        /// </summary>
        private bool _fireEvents;

        #endregion fields

        #region events

        /// <summary>
        /// Event to subscribe to be notified when a new virtual device is added to <see langword="this"/>.
        /// </summary>
        public event EventHandler<VirtualDeviceEventArgs> VirtualDeviceAdded;

        /// <summary>
        /// Event to subscribe to be notified when a new identification is done.
        /// </summary>
        public event EventHandler NewIdentificationDoneEvent;

        /// <summary>
        /// Event to subscribe to be notified when a device is selected
        /// </summary>
        public event EventHandler<DeviceEventArgs> DeviceSelectedEvent;

        /// <summary>
        /// Event to subscribe to be notified when <see cref="LoadDevices"/> has finished.
        /// </summary>
        public event EventHandler DevicesLoaded;

        /// <summary>
        /// Event to subscribe to be notified when <see cref="ClearDevices"/> has finished.
        /// </summary>
        public event EventHandler DevicesCleared;

        /// <summary>
        /// Event which will trigger when the short address of a device has been set.
        /// </summary>
        public event EventHandler<AddressSetEventArgs> DeviceAddressChanged;

        #endregion events

        #region constructor

        /// <summary>
        /// Creates the device layer on the communication manager, with the DALI and NFC handlers
        /// registered and empty device lists for every communication type, and selects the chosen
        /// device again whenever the type changes.
        /// </summary>
        private DeviceLayer()
        {
            _commManager = CommunicationManager.Instance;
            _commManager.InitProtocol(CommType.DaliUsb, DaliCommunicationFactory.CreateDaliCommHandler());
            _commManager.InitProtocol(CommType.Nfc, NfcCommunicationFactory.CreateNfcCommHandler());
            _physicalDevices = new Dictionary<CommType, Dictionary<NetworkNode, IDevice>>();
            _virtualDevices = new Dictionary<CommType, Dictionary<NetworkNode, IDevice>>();
            _selectedDevice = new Dictionary<CommType, IDevice>();
            foreach (CommType type in Enum.GetValues(typeof(CommType)))
            {
                _physicalDevices[type] = new Dictionary<NetworkNode, IDevice>();
                _virtualDevices[type] = new Dictionary<NetworkNode, IDevice>();
                _selectedDevice[type] = null;
            }
            _mbLoader = new MemoryBankLoader(_commManager);
            _shortAddressHandler = new AddressAssigner(_commManager);
            _fireEvents = true;
            _commManager.CommunicationTypeChanged += ReselectSelectedDevice;
        }

        #endregion constructor

        #region properties

        /// <summary>
        /// Returns an instance of the singleton <see langword="class"/> <see cref="DeviceLayer"/>.
        /// </summary>
        public static DeviceLayer GetInstance
        {
            get
            {
                if (_devLayer == null)
                {
                    lock (_lockObject)
                    {
                        // Second null check inside the lock, so two threads that both passed the
                        // first check create only one instance. The field is volatile so a fully
                        // built instance is seen.
                        if (_devLayer == null) _devLayer = new DeviceLayer();
                    }
                }
                return _devLayer;
            }
        }

        public IMemoryBankLoader MemBankLoader { get { return _mbLoader; } }

        public IDevice SelectedDevice
        {
            get
            {
                // Selection is kept per comm type. Switching CurrentCommType shows that type's
                // last selection, or null if none was set.
                return _selectedDevice.ContainsKey(_commManager.CurrentCommType) ? _selectedDevice[_commManager.CurrentCommType] : null;
            }
            private set
            {
                // The setter stores into the slot of the current comm type only. It is read back
                // from the dictionary because null is allowed.
                _selectedDevice[_commManager.CurrentCommType] = value;
                if (_selectedDevice[_commManager.CurrentCommType] != null)
                    _selectedDevice[_commManager.CurrentCommType].SetAccessLevelsInAccessControl();
            }
        }

        public ICommunicationManager CommManager { get { return _commManager; } }

        #endregion properties

        #region public methods

        /// <summary>
        /// <para>Patch to prevent too much GUI and USER_INTERFACE_BASIC types, MONE-1637</para>
        /// </summary>
        [Obsolete("MONE-1609 Patch to prevent events to generate too many user objects")]
        public void SuspendEvents()
        {
            _fireEvents = false;
        }

        /// <summary>
        /// <para>Patch to prevent too much GUI and USER_INTERFACE_BASIC types, MONE-1637</para>
        /// </summary>
        [Obsolete("MONE-1609 Patch to prevent events to generate too many user objects")]
        public void ResumeEvents()
        {
            _fireEvents = true;
        }

        /// <summary>
        /// <para>Returns value that indicates whether a node with the shortAddress parameter exist.</para>
        /// </summary>
        /// <param name="address">
        /// the DALI address
        /// </param>
        /// <returns></returns>
        public bool ShortAddressExists(byte address)
        {
            // Every key of a physical device must carry a DaliAddress. Any other address type
            // throws InvalidCastException here.
            return _physicalDevices[_commManager.CurrentCommType].Keys.Any(node => ((DaliAddress)node.Address).Address == address);
        }

        /// <summary>
        /// <para>Aborts loading of the devices in a DALI-system</para>
        /// </summary>
        /// <param name="isInstantlyAborted">
        /// <para>True if loading should stop without notifying the devices.
        /// False if each device should first be told to stop loading.
        /// </para>
        /// </param>
        public void AbortLoadDevices(bool isInstantlyAborted)
        {
            // Set before the devices are told, so any device that finishes and triggers
            // LoadNextDevice sees the abort at once.
            _isAborted = true;
            if (!isInstantlyAborted)
                foreach (var device in GetPhysicalDevices())
                    device.AbortLoadDevices();
        }


        /// <summary>
        /// <para>Resets the selected device and reloads the memory bank with default memory bank 0.</para>
        /// </summary>
        public void ResetSelectedDevice()
        {
            // Returns early when nothing is selected, so bank 0 is not reloaded needlessly.
            // ClearDevices and RemoveVirtualdevice then leave the memory bank untouched.
            if (SelectedDevice == null) 
                return;

            SelectedDevice = null;
            _previousDevice = null;
            LoadDefaultMB();
        }

        /// <summary>
        /// Sets the currentlySelectedIDevice to the GateWay or DALI device connected to this NetworkNode.
        /// </summary>
        /// <param name="node">
        /// a Network node with position information to DALI-, Wireless DALI- or GateWay-device
        /// </param>
        public void SetSelectedDevice(NetworkNode node)
        {
            if (node == null) return; // sanity check

            IDevice tmpDevice = null;
            if (_physicalDevices[_commManager.CurrentCommType].ContainsKey(node))
                tmpDevice = _physicalDevices[_commManager.CurrentCommType][node];
            else if (_virtualDevices[_commManager.CurrentCommType].ContainsKey(node))
                tmpDevice = _virtualDevices[_commManager.CurrentCommType][node];


            // Compared with the last device chosen through this method, not with SelectedDevice.
            // An unknown node resolves to null, which is skipped when _previousDevice is null.
            if (tmpDevice == _previousDevice) return; // Nothing to do here

            // The setter already calls SetAccessLevelsInAccessControl, so it runs twice per
            // selection here.
            SelectedDevice = tmpDevice;
            if (SelectedDevice != null)
            {
                SelectedDevice.SetAccessLevelsInAccessControl();
                // An empty or null MbContent means the device has no memory bank data yet, so
                // default bank 0 is loaded instead.
                if (!string.IsNullOrEmpty(SelectedDevice.MbContent)) // Check here if we have valid MB-data
                    _mbLoader.LoadMbFileAsPreferred(SelectedDevice.MbContent, true, MbFileSource.Device, _fireEvents);
                else
                    _mbLoader.LoadDefaultMb0();
            }
            // Raised before _previousDevice is updated, so the event args carry the device
            // selected before this one.
            OnDeviceSelectedEvent();

            // Also stores null when the node is not found, so a later valid node is always treated
            // as a change.
            _previousDevice = tmpDevice; // Remember our current selected device
        }

        /// <summary>
        /// This command either forces a device to a new address, or resets the short address.
        /// </summary>
        /// <param name="node">The DALI node, usually a device node, but could also be a gateway node.</param>
        /// <param name="newShortAddress">A value between 0 - 63, or 255. If 255 is specified, the device
        /// will copy the random address to the short address register.</param>
        public void ChangeAddress(NetworkNode node, byte newShortAddress)
        {
            SetShortAddress(node, newShortAddress);

            // if this is a device node, mark it as not commissioned
            var deviceNode = node as DeviceNode;
            if (deviceNode != null)
                deviceNode.IsCommissioned = false;
        }

        /// <summary>
        /// This command resets the short address to 255. Sending this command with broadcast as target, will reset all devices in the system.
        /// </summary>
        /// <param name="node">The DALI node, usually a device node, but could also be a gateway node.</param>
        public void DeviceAddressReset(NetworkNode node)
        {
            // 255 makes the device copy its random address to the short address register, as
            // documented on ChangeAddress.
            SetShortAddress(node, 255);

            // if this is a device node, mark it as not commissioned
            var deviceNode = node as DeviceNode;
            if (deviceNode != null)
                deviceNode.IsCommissioned = false;
        }

        /// <summary>
        /// Creates the devices found below <paramref name="rootNode"/> and loads them one by one.
        /// </summary>
        /// <param name="rootNode">highest level node in the tree</param>
        /// <param name="applicationType">the application profile of the devices</param>
        public void LoadDevices(NetworkNode rootNode, ApplicationProfile applicationType)
        {
            LoadDevicesFromTree(rootNode, applicationType);
        }
        
        /// <summary>
        /// Cleanup all existing DALI objects.
        /// </summary>
        public void ClearDevices()
        {
            // Only physical devices of the current comm type are cleared. Virtual devices and
            // other comm types are kept.
            _physicalDevices[_commManager.CurrentCommType].Clear();
            ResetSelectedDevice();
            OnDevicesCleared();
        }

        /// <summary>
        /// <para>Adds a virtual device to list of virtual devices.</para>
        /// </summary>
        /// <param name="node">the virtual NetworkNode to generate an device for</param>
        /// <param name="applicationType"><para>application / commissioning device </para></param>
        public void AddVirtualDevice(DeviceNode node, ApplicationProfile applicationType)
        {
            var lightDevice = new Device(node, _commManager, _mbLoader, applicationType, true);
            // Dictionary.Add throws ArgumentException if the node already has a virtual device.
            _virtualDevices[_commManager.CurrentCommType].Add(node, lightDevice);
            // Virtual devices are loaded at once with abort false and do not take part in the
            // physical loading queue.
            lightDevice.LoadDeviceValues(false);

            OnVirtualDeviceAdded(new VirtualDeviceEventArgs { VirtualDevice = lightDevice });
        }


        /// <summary>
        ///     Removes the selected device from the list of virtual devices.
        /// </summary>
        /// <param name="node"> the DALI-node to remove </param>
        public void RemoveVirtualdevice(DeviceNode node)
        {
            if (_virtualDevices[_commManager.CurrentCommType].ContainsKey(node))
            {
                // The selection is reset whenever a virtual device is removed, even if a different
                // device was selected.
                _virtualDevices[_commManager.CurrentCommType].Remove(node);

                // reset the Selected device, since it kan have been removed here.
                ResetSelectedDevice();
            }
        }

        /// <summary>Loads default MB file using the  <see cref="IMemoryBankLoader.LoadDefaultMb0"/>.
        /// </summary>
        public void LoadDefaultMB() { _mbLoader.LoadDefaultMb0(); }
        /// <summary>
        /// Returns the virtual devices of the current communication type.
        /// </summary>
        /// <returns>A collection of <see cref="IDevice"/>.</returns>
        public IList<IDevice> GetVirtualDevices()
        {
            return _virtualDevices[_commManager.CurrentCommType].Values.ToList();
        }

        public List<IDevice> GetPhysicalDevices()
        {
            return _physicalDevices[_commManager.CurrentCommType].Values.ToList();
        }


        /// <summary>
        /// Reset the device to immediately start a new identification procedure.
        /// </summary>
        /// <param name="selectedNode">Selected node to be reset</param>
        public void ResetDevice(NetworkNode selectedNode)
        {
            // Writes 255 to the device control root of the node through the comm manager.
            _commManager.CmdWrite(selectedNode, new[] { DaliMessages.Ox.DeviceControlRoot }, new byte[] { 255 });
        }

        #endregion public methods

        #region private functions

        /// <summary>
        /// Selects the currently selected device again.
        /// </summary>
        private void ReselectSelectedDevice(object sender, EventArgs eventArgs)
        {
            // Every comm type has a slot from the start, so the raw indexer finds one.
            if (_selectedDevice[_commManager.CurrentCommType] != null)
                SetSelectedDevice(_selectedDevice[_commManager.CurrentCommType].Node);
        }

        /// <summary>
        /// Sets the short address of a node using <see cref="_shortAddressHandler"/>
        /// </summary>
        private void SetShortAddress(NetworkNode node, byte shortAddress)
        {
            if (node == null) return;
            // The handler is added on every call and removed only when ShortAddressSet fires. Two
            // address changes before the first completes would attach it twice, and one completion
            // then raises DeviceAddressChanged twice.
            _shortAddressHandler.AddressChanged += OnShortAddressSet;
            _shortAddressHandler.WriteShortAddress(node, shortAddress);
        }

        /// <summary>
        /// Handler for short addressSet
        /// </summary>
        /// <param name="args">
        /// args containing information about addressing is done and it should be either done or not.
        /// </param>
        private void OnShortAddressSet(object sender, AddressSetEventArgs args)
        {
            // Unsubscribe first so this handler runs once per SetShortAddress call, even if the
            // assigner raises ShortAddressSet again later.
            _shortAddressHandler.AddressChanged -= OnShortAddressSet;
            onDeviceAddressChanged(args);
            OnDeviceSelectedEvent();
        }


        /// <summary>
        /// <para>Creates the devices of the tree and starts loading them one by one.</para>
        /// </summary>
        /// <param name="rootNode">highest level node in the tree</param>
        /// <param name="applicationType">the application profile of the devices</param>
        private void LoadDevicesFromTree(NetworkNode rootNode, ApplicationProfile applicationType)
        {
            PopulateDevices(rootNode, applicationType);

            // The queue is a snapshot of every physical device of the current comm type, including
            // those created by earlier loads. Devices that are already loaded are queued and
            // loaded again. An abort from before this run, or from a run that ended with an
            // exception, does not carry over into it.
            _isAborted = false;
            _physicalDevicesToLoad = new Queue<IDevice>(_physicalDevices[_commManager.CurrentCommType].Values);
            LoadNextDevice();
        }

        private void LoadNextDevice()
        {
            // Loading is a chain, not a loop: each device's DeviceInitializedEvent calls
            // OnDeviceInitialized, which calls back here for the next one. If a device never
            // raises that event, the chain stops and DevicesLoaded is never raised.
            if (_physicalDevicesToLoad.Any())
            {
                var device = _physicalDevicesToLoad.Dequeue();

                // Subscribe before LoadDeviceValues, because the device may raise
                // DeviceInitializedEvent during that call. Subscribing afterwards would miss that
                // event and stall the chain.
                device.DeviceInitializedEvent += OnDeviceInitialized;
                try
                {
                    // The abort flag is passed to every remaining device rather than ending the
                    // loop. So each device is still dequeued and must still raise its initialized
                    // event for the chain to reach the end.
                    device.LoadDeviceValues(_isAborted);
                }
                catch (DatabaseException e)
                {
                    // Unsubscribe before rethrowing so a later initialized event from this failed
                    // device cannot advance the queue. The rest of the queue is left unloaded.
                    device.DeviceInitializedEvent -= OnDeviceInitialized;
                    throw new DatabaseException(Resources.DevLayer_LoadFailed_Failed_loading_device, e.InnerException);
                }
            }
            else
            {
                onDevicesLoadedEvent();
                // The abort flag is cleared once the queue is empty, as well as when a run starts.
                // An abort therefore covers the rest of the current load run and does not carry
                // over to the next one.
                _isAborted = false;
            }
        }
        


        /// <summary>
        /// Notifies subscribers to the DeviceSelectedEvent
        /// </summary>
        private void OnDeviceSelectedEvent()
        {
            EventHandler<DeviceEventArgs> handler = DeviceSelectedEvent;
            if (handler == null) return;
            // Events are not raised between SuspendEvents and ResumeEvents.
            if (_fireEvents)
            {
                EventHandler<DeviceEventArgs> handler2 = DeviceSelectedEvent;
                // CommType is taken from the previous device's node, not from the comm manager.
                handler2(this, (_previousDevice == null) ? new DeviceEventArgs() :
                    new DeviceEventArgs { PreviousDevice = _previousDevice, CommType = _previousDevice.Node.Type });
            }
        }

        private void onDeviceAddressChanged(AddressSetEventArgs args)
        {
            EventHandler<AddressSetEventArgs> handler = DeviceAddressChanged;
            if (handler != null)
            {
                if (_fireEvents) { DeviceAddressChanged(this, args); }
            }
        }


        /// <summary>
        /// notifies listeners of devices have been loaded
        /// </summary>
        private void onDevicesLoadedEvent()
        {
            EventHandler handler = DevicesLoaded;
            if (handler == null) return;
                if (_fireEvents) DevicesLoaded(this, new EventArgs());
        }


        /// <summary>
        /// notifies listeners when {ClearDevices} has finished
        /// </summary>
        private void OnDevicesCleared()
        {
            EventHandler handler = DevicesCleared;
            if (handler == null) return;
                if (_fireEvents) DevicesCleared(this, new EventArgs());
        }


        private void OnVirtualDeviceAdded(VirtualDeviceEventArgs e)
        {
            EventHandler<VirtualDeviceEventArgs> handler = VirtualDeviceAdded;

            if (handler == null) return;
            // Raised even while events are suspended, unlike the other notifications.
            handler(this, e);
        }

        /// <summary>
        /// Handles the end of a device's initialization and continues with the next device.
        /// </summary>
        /// <param name="sender">
        /// sender of eventMessage (the DALI-device with networkNode)
        /// </param>
        /// <param name="e">
        /// EventArgs of eventMessage.
        /// </param>
        private void OnDeviceInitialized(object sender, EventArgs e)
        {
            // Only Device senders are unsubscribed. LoadNextDevice runs even for other senders.
            Device device = sender as Device;
            if (device != null)
            {
                device.DeviceInitializedEvent -= OnDeviceInitialized;
            }
            LoadNextDevice();
        }


        /// <summary>
        /// Populates a tree of devices with recursive function
        /// </summary>
        /// <param name="node">a NetworkNode which is the top node</param>
        /// <param name="applicationType">deviceLayerApplication as <see cref="ApplicationProfile"/></param>
        /// <exception cref="System.IO.FileNotFoundException">fileToLook is not found.</exception>
        private void PopulateDevices(NetworkNode node, ApplicationProfile applicationType)
        {
            var deviceNode = node as DeviceNode;
            // Nodes that already have a device are skipped, so repeated loads do not duplicate
            // devices. Their child nodes are still walked.
            if (deviceNode != null && !_physicalDevices[_commManager.CurrentCommType].ContainsKey(deviceNode))
            {
                // Nodes whose identification is not done get no device and are not loaded. They
                // can be picked up by a later LoadDevices once identification is done.
                if (deviceNode.IsIdentificationDone)
                {
                    var dev = new Device(deviceNode, _commManager, _mbLoader, applicationType, false);
                    _physicalDevices[_commManager.CurrentCommType].Add(deviceNode, dev);
                }
            }

            // Assumes Nodes is never null. A leaf must return an empty sequence.
            if (node.Nodes.Count() == 0) return;

            foreach (var n in node.Nodes)
            {
                try
                {
                    PopulateDevices(n, applicationType);
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    // The exception is rethrown as a new FileNotFoundException with the same
                    // message and file name. The inner exception and stack trace are not kept.
                    throw new System.IO.FileNotFoundException(ex.Message, ex.FileName);
                }
            }
        }

        #endregion
    }
}
