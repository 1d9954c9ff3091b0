using System;
using System.Collections.Generic;
using System.Linq;
using CommLayerInterface;

namespace CommLayer
{
    /// <summary>
    /// Manager, which implements the communication layer api - calls into the different communication layers based on the different protocols, e.g. Dali, DMX, ...
    /// </summary>
    public class CommunicationManager : ICommunicationManager
    {
        private static CommunicationManager _communicationManager;
        private readonly Dictionary<CommType, ICommunicationLayer> _protocols;
        private readonly Dictionary<CommType, NetworkLayout.NetworkLayout> _networkLayout;
        private readonly DataCollector _dataCollector;
        private int _transactionId;
        private ICommunicationLayer _currentCommunicationLayer;

        /// <summary>
        /// defines an event handler, to which clients may subscribe, to be notified when the communication type changed
        /// </summary>
        public event EventHandler CommunicationTypeChanged;

        /// <summary>
        /// Ctor, reserved for internal instantiation only
        /// </summary>
        private CommunicationManager()
        {
            _protocols = new Dictionary<CommType, ICommunicationLayer>();
            _networkLayout = new Dictionary<CommType, NetworkLayout.NetworkLayout>();
            _dataCollector = new DataCollector();
            _transactionId = 0;
        }

        /// <summary>
        /// Public interface for getting the singleton communication manager 
        /// </summary>
        public static ICommunicationManager Instance
        {
            get
            {
                // Lazy creation without a lock; two threads calling this at the same time could
                // each create their own instance.
                if (_communicationManager == null)
                {
                    _communicationManager = new CommunicationManager();
                }
                return _communicationManager;
            }
        }

        /// <summary>
        /// The data collector
        /// </summary>
        public DataCollector Collector
        {
            get
            {
                return _dataCollector;
            }
        }


        /// <summary>
        /// Gets the currently selected protocol.
        /// </summary>
        public CommType CurrentCommType
        {
            // Throws NullReferenceException until SwitchToProtocol has selected a layer.
            get { return _currentCommunicationLayer.ProtocolType; }
        }

        /// <summary>
        /// Gets the currently selected communication layer.
        /// </summary>
        public ICommunicationLayer GetCurrentCommunicationLayer
        {
            get { return _currentCommunicationLayer; }
        }

        /// <summary>
        /// Gets the name of the interfaces for which hardware exists.
        /// </summary>
        public List<CommType> GetConnectedInterfaces()
        {
            var connectedInterfaces = new List<CommType>();
            foreach (var protocol in _protocols)
            {
                // Layers that are not a CommunicationLayer cannot be asked about USB hardware and
                // are never reported as connected.
                var commLayer = protocol.Value as CommunicationLayer;
                if (commLayer == null)
                {
                    continue;
                }
                var communicationHandler = commLayer.GetCommunicationHandler();
                if (communicationHandler.IsUsbInterfaceDetected())
                {
                    connectedInterfaces.Add(protocol.Key);
                }
            }
            return connectedInterfaces;
        }

        /// <summary>
        /// Switches the communication manager to different communication protocol based on layer protocol.
        /// </summary>
        /// <param name="protocolType">Type of the layer protocol.</param>
        public ICommunicationLayer SwitchToProtocol(CommType protocolType)
        {
            if (!_protocols.ContainsKey(protocolType))
            {
                throw new ArgumentOutOfRangeException("protocolType", string.Format(Strings.ii, protocolType));
            }
            // Selecting the already active layer returns early, so CommunicationTypeChanged is
            // raised only on a real change.
            if (_currentCommunicationLayer == _protocols[protocolType])
            {
                return _currentCommunicationLayer;
            }
            _currentCommunicationLayer = _protocols[protocolType];
            OnCommTypeChanged();
            return _currentCommunicationLayer;
        }

        /// <summary>
        /// Gets the communication handler for a protocol.
        /// </summary>
        /// <param name="type">Type of the communication protocol.</param>
        /// <returns></returns>
        public ICommHandler GetCommunicationHandler(CommType type)
        {
            if (!_protocols.ContainsKey(type))
            {
                throw new ArgumentOutOfRangeException(String.Format(Strings.ii, type));
            }
            var protocol = _protocols[type];
            return protocol.GetCommunicationHandler();
        }

        /// <summary>
        /// Gets the communication handler serving nodes of a protocol type.
        /// </summary>
        public ICommHandler GetCommunicationHandler(NetworkLayout.ProtocolType type)
        {
            return GetCommunicationHandler(type.ToCommType());
        }

        /// <summary>
        /// Tells whether the selected protocol is ESP.
        /// </summary>
        public bool IsRunningESPProtocol()
        {
            return CurrentCommType == CommType.ESP;
        }

        /// <summary>
        /// Gets the settings of the current interface and the first connected one. Depends on the given settingsFileInfo.
        /// </summary>
        /// <param name="settingsFileInfo">If available, it enhances the settings by information of the settings file.</param>
        public Tuple<CommType, string, string> GetConnectionSettings(Tuple<CommType, string, string> settingsFileInfo)
        {
            var communicationType = CommType.DaliUsb;
            string selectedInterface = string.Empty, selectedPort = string.Empty;
            var selectedCommunicationType = default(CommType);
            var selectedInterfacePort = string.Empty;
            var selectedInterfaceType = string.Empty;
            ICommHandler commHandler = null;

            var currentInterfaces = GetConnectedInterfaces();

            if (settingsFileInfo != null)
            {
                selectedCommunicationType = settingsFileInfo.Item1;
                selectedInterfaceType = settingsFileInfo.Item2;
                selectedInterfacePort = settingsFileInfo.Item3;
                communicationType = selectedCommunicationType;
            }

            // check this first, because it generates additional useful data
            if (currentInterfaces.Contains(selectedCommunicationType))
            {
                commHandler = GetCommunicationHandler(selectedCommunicationType);
                communicationType = selectedCommunicationType;

                if (commHandler.FindSelectedPort(selectedInterfacePort, selectedInterfaceType))
                {
                    // the selected port is available, so keep it
                    selectedInterface = selectedInterfaceType;
                    selectedPort = selectedInterfacePort;
                }
                else if (commHandler.GetConnectedPorts().Length == 1)
                {
                    GetFirstConnected(ref selectedInterface, commHandler, ref selectedPort);
                }
            }

            // now, the port may have not been defined, but we are still connected
            if (!string.IsNullOrEmpty(selectedPort))
            {
                return new Tuple<CommType, string, string>(communicationType, selectedInterface, selectedPort);
            }

            // if the type is defined, while the port is not, but only one interface is connected, switch to this interface type
            if (!string.IsNullOrEmpty(selectedInterface) || currentInterfaces.Count != 1)
            {
                return new Tuple<CommType, string, string>(communicationType, selectedInterface, selectedPort);
            }

            // Exactly one protocol is connected here, so it replaces whatever type came from the
            // settings file.
            communicationType = currentInterfaces[0];
            commHandler = GetCommunicationHandler(communicationType);
            // if exactly one port is connected, select it
            if (commHandler.GetConnectedPorts().Length == 1)
            {
                GetFirstConnected(ref selectedInterface, commHandler, ref selectedPort);
            }     

            // everything determined
            return new Tuple<CommType, string, string>(communicationType, selectedInterface, selectedPort); ;
        }

        /// <summary>
        /// Inits a communication layer for a given protocol
        /// </summary>
        public void InitProtocol(CommType protocolType, ICommHandler handler, byte? customRootAddress = null)
        {
            // Each protocol is initialised only once; a second call for the same type ignores the
            // new handler and root address. The layer and its network layout are added together so
            // both dictionaries keep the same keys.
            if (_protocols.ContainsKey(protocolType) == false)
            {
                var comLayer = new CommunicationLayer();
                comLayer.SetProtocol(protocolType, handler);
                _protocols.Add(protocolType, comLayer);
                _networkLayout.Add(protocolType, CreateNetworkLayout(protocolType, customRootAddress));
                // Received messages from every registered layer reach the shared data collector;
                // StopServices removes this subscription again.
                comLayer.MessageReceived += OnMessageReceived;
            }
        }

        /// <summary>
        /// Stops the generic communication layer.
        /// </summary>
        public void StopServices()
        {
            // Only the protocol dictionary is locked; the layout dictionary is cleared outside the
            // lock, and other methods read _protocols without taking this lock.
            var syncObject = _protocols;
            lock (syncObject)
            {
                foreach (var entry in _protocols)
                {
                    var protocol = entry.Value as CommunicationLayer;
                    if (protocol != null)
                    {
                        // Each layer is disconnected before it is stopped, because stopping
                        // disposes its handler.
                        protocol.Disconnect();
                        protocol.Stop();
                    }
                    entry.Value.MessageReceived -= OnMessageReceived;
                }
                // After clearing, the layer in _currentCommunicationLayer is still referenced, but
                // its protocol is gone from _protocols, so AbortCommunication does nothing and
                // sends for that protocol fail until InitProtocol is called again.
                _protocols.Clear();
            }
            _networkLayout.Clear();
        }

        /// <summary>
        /// Gets the default network topology for a communication type.
        /// </summary>
        /// <param name="type">Type of the communication protocol.</param>
        /// <returns></returns>
        public NetworkLayout.NetworkLayout GetNetworkLayout(CommType type)
        {
            if (_networkLayout.ContainsKey(type))
            {
                return _networkLayout[type];
            }
            return null;
        }

        /// <summary>
        /// Reads the specified bytes from the selected node asynchronously.
        /// </summary>
        /// <param name="node">Network node to read from.</param>
        /// <param name="dc">Data container of the node.</param>
        /// <param name="addr">Start address inside the data container.</param>
        /// <param name="numberOffBytes">Number of bytes to read.</param>
        /// <param name="dataChangedHandler">callback for data type notification</param>
        /// <param name="transactionIdHandler">callback with the transaction id</param>
        public void DataContainerRead(NetworkLayout.NetworkNode node, UInt16 dc, byte addr, byte numberOffBytes, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler)
        {
            DataContainerRead(node, dc, addr, numberOffBytes, DateTime.Now, dataChangedHandler, transactionIdHandler);
        }

        /// <summary>
        /// Reads the specified bytes from the selected node asynchronously.
        /// </summary>
        /// <param name="node">Network node to read from.</param>
        /// <param name="dc">Data container of the node.</param>
        /// <param name="addr">Start address inside the data container.</param>
        /// <param name="numberOffBytes">Number of bytes to read.</param>
        /// <param name="sendTime">The time, from which on this command shall be sent.</param>
        /// <param name="dataChangedHandler">callback for data type notification</param>
        /// <param name="transactionIdHandler">callback with the transaction id</param>
        public void DataContainerRead(NetworkLayout.NetworkNode node, UInt16 dc, byte addr, byte numberOffBytes, DateTime sendTime, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler)
        {
            var transactionId = GetNextTransactionId();
            var message = new CommunicationMessage()
            {
                Type = MessageType.ReadParameter, Node = node, DC = dc, Addr = addr, NrOfBytes = numberOffBytes, ScheduleTime = sendTime, TransactionId = transactionId
            };

            // The handler is registered with the collector before the message is handed to the
            // protocol layer, so even a reply raised at once finds it.
            NotifyMessage(transactionId, dataChangedHandler, transactionIdHandler);
            SendReceivedOnMessage(node, message);
        }
        

        /// <summary>
        /// Writes the specified bytes to the selected node asynchronously.
        /// </summary>
        /// <param name="node">Network node to write to.</param>
        /// <param name="dc">Data container of the node.</param>
        /// <param name="addr">Start address inside the data container.</param>
        /// <param name="data">Data to write.</param>
        /// <param name="dataChangedHandler">callback for data type notification</param>
        /// <param name="transactionIdHandler">callback with the transaction id</param>
        public void DataContainerWrite(NetworkLayout.NetworkNode node, UInt16 dc, byte addr, byte[] data, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler)
        {
            DataContainerWrite(node, dc, addr, data, DateTime.Now, dataChangedHandler, transactionIdHandler);
        }

        /// <summary>
        /// Writes the specified bytes to the selected node asynchronously.
        /// </summary>
        /// <param name="node">Network node to write to.</param>
        /// <param name="dc">Data container of the node.</param>
        /// <param name="addr">Start address inside the data container.</param>
        /// <param name="data">Data to write.</param>
        /// <param name="sendTime">The time, from which on this command shall be sent.</param>
        /// <param name="dataChangedHandler">callback for data type notification</param>
        /// <param name="transactionIdHandler">callback with the transaction id</param>
        public void DataContainerWrite(NetworkLayout.NetworkNode node, UInt16 dc, byte addr, byte[] data, DateTime sendTime, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler)
        {
            var transactionId = GetNextTransactionId();
            var message = new CommunicationMessage()
            {
                Type = MessageType.WriteParameter,
                Node = node,
                DC = dc,
                Addr = addr,
                Data = data,
                ScheduleTime = sendTime,
                TransactionId = transactionId
            };

            NotifyMessage(transactionId, dataChangedHandler, transactionIdHandler);
            SendReceivedOnMessage(node, message);
        }

        /// <summary>
        /// Sends a command to a specific node
        /// </summary>
        /// <param name="node">Network node to send to.</param>
        /// <param name="cmdId">Id of the command.</param>
        /// <param name="dataChangedHandler">callback for data type notification</param>
        /// <param name="transactionIdHandler">callback with the transaction id</param>
        public void CmdRead(NetworkLayout.NetworkNode node, int[] cmdId, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler)
        {
            CmdRead(node, cmdId, DateTime.Now, dataChangedHandler, transactionIdHandler);
        }

        /// <summary>
        /// Sends a command to a specific node
        /// </summary>
        /// <param name="node">Network node to send to.</param>
        /// <param name="cmdId">Id of the command.</param>
        /// <param name="sendTime">The time, from which on this command shall be sent.</param>
        /// <param name="dataChangedHandler"></param>
        /// <param name="transactionIdHandler"></param>
        public void CmdRead(NetworkLayout.NetworkNode node, int[] cmdId, DateTime sendTime, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler)
        {
            var transactionId = GetNextTransactionId();
            var message = new CommunicationMessage()
						{ Type = MessageType.Command, Cmd = cmdId, Node = node, ScheduleTime = sendTime, TransactionId = transactionId };

            NotifyMessage(transactionId, dataChangedHandler, transactionIdHandler);
            SendReceivedOnMessage(node, message);
        }

        /// <summary>
        /// Sends a command to a specific node
        /// </summary>
        /// <param name="node">Network node to send to.</param>
        /// <param name="cmdId">Id of the command.</param>
        /// <param name="data">data to send</param>
        /// <param name="dataChangedHandler"></param>
        /// <param name="transactionIdHandler"></param>
        public void CmdWrite(NetworkLayout.NetworkNode node, int[] cmdId, byte[] data, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler)
        {
            CmdWrite(node, cmdId, data, DateTime.Now, dataChangedHandler, transactionIdHandler);
        }

        /// <summary>
        /// Sends a command to a specific node
        /// </summary>
        /// <param name="node">Network node to send to.</param>
        /// <param name="cmdId">Id of the command.</param>
        /// <param name="data">data to send</param>
        /// <param name="sendTime">The time, from which on this command shall be sent.</param>
        /// <param name="dataChangedHandler"></param>
        /// <param name="transactionIdHandler"></param>
        public void CmdWrite(NetworkLayout.NetworkNode node, int[] cmdId, byte[] data, DateTime sendTime, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler)
        {
            var transactionId = GetNextTransactionId();
            var message = new CommunicationMessage()
            {
                Type = MessageType.WriteCommand,
                Cmd = cmdId,
                Node = node,
                Data = data,
                ScheduleTime = sendTime,
                TransactionId = transactionId
            };
            NotifyMessage(transactionId, dataChangedHandler, transactionIdHandler);
            SendReceivedOnMessage(node, message);
        }

        /// <summary>
        /// Returns all commands that can be sent via the communication channel depending on the selected interface.
        /// </summary>
        /// <param name="type">Type of the interface - e.g. Dali, DMX</param>
        /// <returns>The commands that are supported.</returns>
        public CommLayerInterface.Commands GetCommands(CommType type)
        {
            // An unknown protocol returns an empty command set rather than throwing.
            return _protocols.ContainsKey(type) ? _protocols[type].GetCommands() : new CommLayerInterface.Commands();
        }

        /// <summary>
        /// A flag, which indicates whether the communication layer shall stop at first error or not.
        /// </summary>
        public void AbortCommunication(bool abort)
        {
            // CurrentCommType reads the current layer, so this throws NullReferenceException if no
            // protocol has been selected with SwitchToProtocol yet.
            if (_protocols.ContainsKey(CurrentCommType))
            {
                _protocols[CurrentCommType].AbortCommunication(abort);
            }
        }

        /// <summary>
        /// Drops the singleton so the next Instance access builds a fresh manager; layers are not
        /// stopped here, so call StopServices first if they are running.
        /// </summary>
        internal static void FreeResources()
        {
            _communicationManager = null;
        }

        /// <summary>
        /// The data-changed handler is registered with the collector under the transaction id
        /// before the caller is told the id, so a caller reacting to the id already finds the live
        /// command registered.
        /// </summary>
        private void NotifyMessage(int transactionId, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler)
        {
            if (dataChangedHandler != null)
            {
                Collector.AddEventHandler(transactionId, dataChangedHandler);
            }
            if (transactionIdHandler != null)
            {
                transactionIdHandler(transactionId);
            }
        }

        /// <summary>
        /// Transaction ids never wrap to zero or negative: at int.MaxValue the counter resets to 1
        /// and is then incremented, so the sequence continues 2, 3, ... and id 1 is only ever
        /// issued once, as the very first id. The counter is not locked, so concurrent callers
        /// could get the same id.
        /// </summary>
        private int GetNextTransactionId()
        {
            // Checking before the increment keeps "_transactionId += 1" from overflowing
            // int.MaxValue into int.MinValue, which would hand out negative ids.
            if (_transactionId == int.MaxValue)
            {
                _transactionId = 1;
            }
            _transactionId += 1;
            return _transactionId;
        }

        private NetworkLayout.NetworkLayout CreateNetworkLayout(CommType type, byte? customRootAddress = null)
        {
            var networkLayout = new NetworkLayout.NetworkLayout(LookUpHelper.GetProtocolType(type));
            switch (type)
            {
                case CommType.DaliUsb:
                    // A Dali root without a custom address gets address 127.
                    networkLayout.Root.Address = customRootAddress.HasValue ? new NetworkLayout.DaliAddress(customRootAddress.Value) : new NetworkLayout.DaliAddress(127);
                    break;
                case CommType.DmxUsb:
                    networkLayout.Root.Address = NetworkLayout.DMXAddress.BroadCastAddress;
                    break;
                case CommType.FirmwareUpdate:
                    networkLayout.Root.SupportsMemoryBanks = false;
                    break;
            }
            return networkLayout;
        }

        /// <summary>
        /// Forwards the command to the responsible lower layer.
        /// </summary>
        /// <param name="node">Network node to read from.</param>
        /// <param name="message">The mmessage to send.</param>
        private void SendReceivedOnMessage(NetworkLayout.NetworkNode node, CommunicationMessage message)
        {
            CommType type;
            switch (node.Type)
            {
                case NetworkLayout.ProtocolType.Dali:
                    type = CommType.DaliUsb;
                    break;
                case NetworkLayout.ProtocolType.DMX:
                    type = CommType.DmxUsb;
                    break;
                case NetworkLayout.ProtocolType.Nfc:
                    type = CommType.Nfc;
                    break;
                case NetworkLayout.ProtocolType.KnxTp:
                    type = CommType.KnxUsb;
                    break;
                case NetworkLayout.ProtocolType.FirmwareUpdate:
                    type = CommType.FirmwareUpdate;
                    break;
                case NetworkLayout.ProtocolType.XComm:
                    type = CommType.XComm;
                    break;
                default:
                    // Node types without a mapping here throw instead of being sent anywhere; a
                    // new ProtocolType needs a case here as well as a layer registered through
                    // InitProtocol.
                    throw new ArgumentException(Strings.ie);
            }
            if (_protocols.ContainsKey(type))
            {
                _protocols[type].SendMessage(message);
            }
            else
            {
                // When no layer is registered for the protocol nothing is sent; the message is
                // marked as failed, given a one-byte data buffer in place of a reply and handed to
                // the collector, so the caller's handler registered for its transaction id gets it.
                message.Result = Result.Error;
                message.Data = new byte[1];
                _dataCollector.MessageReceived(message);
            }
        }

        // When msg are being received the dispatcher is told about it.
        private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            _dataCollector.MessageReceived(e.Message);
        }

        private void OnCommTypeChanged()
        {
            // The handler is copied to a local so that a subscriber leaving between the null check
            // and the call cannot cause a NullReferenceException.
            var handler = CommunicationTypeChanged;
            if (handler == null)
            {
                return;
            }
            handler(this, new EventArgs());
        }

        /// <summary>
        /// Gets the first connected interface
        /// </summary>
        private void GetFirstConnected(ref string selectedInterface, ICommHandler communicationHandler, ref string selectedPort)
        {
            if (communicationHandler.GetFirstConnectedInterface() != null)
            {
                // The first connected interface's name is only taken over while selectedInterface
                // equals Strings.ig; any other value the caller already chose is kept.
                if (selectedInterface.Equals(Strings.ig))
                {
                    selectedInterface = communicationHandler.GetFirstConnectedInterface().Name;
                }
                // The port becomes null, not empty, when the first connected interface has no
                // port; callers test it with string.IsNullOrEmpty.
                selectedPort = communicationHandler.GetPortOfFirstConnectedInterface() == null ? null : communicationHandler.GetPortOfFirstConnectedInterface().Name;
            }
            else
            {
                // With no connected interface the interface name is cleared, but selectedPort
                // keeps its previous value.
                selectedInterface = string.Empty;
            }
        }
    }
}
