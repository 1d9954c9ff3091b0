/*
 * Reads a node's configuration properties by walking a filtered memory layout one read at a time.
 * QueueKeysToRead resets all state, queues one pending read per bank entry, and starts the chain.
 * Each read is issued from the callback of the previous one, which stores the result before moving
 * on. A failed read marks its data container so the rest of that bank is skipped. When the queue
 * empties or cancellation is seen, PropertiesReadCompleted is raised, and Properties then holds
 * the raw bytes for each parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility.Types;

namespace CapabilitiesModule
{
    internal class NodePropertyReader
    {
        #region Private fields
        readonly NetworkNode _node;
        readonly ICommunicationManager _commManager;
        /// <summary>
        /// Results keyed by parameter; Add throws if the same parameter is stored twice in one
        /// pass.
        /// </summary>
        readonly Dictionary<ConfigParameter, List<byte>> _properties;
        readonly MemoryLayout _layout;
        readonly Queue<PendingRead> _keysToRead;
        /// <summary>
        /// Data container addresses whose read failed; later queued entries with these addresses
        /// are dequeued without being read.
        /// </summary>
        readonly List<ushort> _nonRespondingMemoryBanks;
        readonly CancellationToken _cancellationToken; 
        #endregion

        #region Construction and destruction
        internal NodePropertyReader(NetworkNode node, ICommunicationManager commManager, Dictionary<CapabilityKey, int> memoryBankVersions, CancellationToken cancellationToken, List<ConfigParameter> propertiesToFilter = null)
        {
            _node = node;
            _commManager = commManager;
            _properties = new Dictionary<ConfigParameter, List<byte>>();
            _keysToRead = new Queue<PendingRead>();
            _nonRespondingMemoryBanks = new List<ushort>();
            var layoutBuilder = new LayoutBuilder(memoryBankVersions);
            this._layout = layoutBuilder.GetFilteredBanks(node, propertiesToFilter);
            this._cancellationToken = cancellationToken;
        }
        #endregion

        #region Public API
        internal event EventHandler<EventArgs> PropertiesReadCompleted;

        internal Dictionary<ConfigParameter, List<byte>> Properties
        {
            get { return _properties; }
        }

        internal void QueueKeysToRead()
        {
            // Clearing all three collections lets one reader run again, discarding results from an
            // earlier pass.
            _properties.Clear();
            _keysToRead.Clear();
            _nonRespondingMemoryBanks.Clear();
            // Cancelling before queuing still raises the completion event, with Properties left
            // empty.
            if (_cancellationToken.IsCancellationRequested == true)
            {
                // Send cancelled msg
                NotifyPropertiesRead();
                return;
            }

            foreach (CapabilityKey mb in _layout.MemoryBanks.Keys)
            {
                ushort dataContainer = mb.Address;
                // Within each bank, entries are queued in ascending address order.
                var basicDataProperties = _layout.MemoryBanks[mb].OrderBy(x => x.Address).ToList();

                foreach (BankEntry propertyData in basicDataProperties)
                {
                    int address = propertyData.Address;
                    int numOfBytes = propertyData.Length;
                    // The cast keeps only the low 8 bits, so an address of 0x105 would be sent as
                    // 0x05; entry addresses must fit 0–255.
                    var key = new CommunicationMessage() { Node = this._node, DC = dataContainer, Addr = (byte)address };
                    _keysToRead.Enqueue(new PendingRead(key, numOfBytes));
                }
            }
            FindNextPropertyData();
        }
        #endregion

        #region Private helper methods
        private void FindNextPropertyData()
        {
            // IsCancelled already cleared the queue and raised completion, so only returning is
            // left here.
            if (IsCancelled() == true) return;

            if (_keysToRead.Any() == false)
            {
                NotifyPropertiesRead();
                return;
            }

            PendingRead propertyKey = _keysToRead.Dequeue();

            CommunicationMessage key = propertyKey.Message;
            int length = propertyKey.Length;

            // Skipped keys recurse straight to the next key without issuing a read.
            if (_nonRespondingMemoryBanks.Contains(key.DC) == true)
            {
                FindNextPropertyData();
                return;
            }

            // OnMultipleDataRead continues the chain once this read answers.
            _commManager.DataContainerRead(key.Node, key.DC, key.Addr, (byte)length, OnMultipleDataRead);
        }

        private void OnMultipleDataRead(CommunicationMessage message)
        {
            if(IsCancelled() == true)
                return;

            if (message.Result == Result.Succeeded)
            {
                // Single throws unless exactly one bank has this address. A null from Find matches
                // neither type test and reaches the InvalidOperationException below.
                BankEntry propertyData = _layout.MemoryBanks.Where(x => x.Key.Address == message.DC).
                  Select(x => x.Value).Single().
                  Find(x => x.Address == message.Addr);

                List<byte> list;
                if (propertyData is PropertyEntry)
                {
                    ConfigParameter basicDataProperty = ((PropertyEntry)propertyData).Property;
                    list = new List<byte>(message.Data);
                    _properties.Add(basicDataProperty, list);
                }
                else if (propertyData is BitFieldRegister)
                {
                    BitFieldRegister bitEncodedPropertyData = (BitFieldRegister)propertyData;
                    // BitArray numbers bits from the least significant bit of the first byte, so
                    // index 9 is bit 1 of the second byte.
                    var bits = new BitArray(message.Data);
                    foreach (KeyValuePair<int, ConfigParameter> bitEncodedProperty in bitEncodedPropertyData.IndexMap)
                    {
                        // Each mapped bit becomes its own one-byte value, 1 or 0.
                        list = new List<byte>() { (byte)(bits[bitEncodedProperty.Key] ? 1 : 0) };
                        _properties.Add(bitEncodedProperty.Value, list);
                    }
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            else
            {
                // One failure marks the whole data container, not just this entry.
                _nonRespondingMemoryBanks.Add(message.DC);
            }

            FindNextPropertyData();
        }

        private void NotifyPropertiesRead()
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list.
            EventHandler<EventArgs> handler = this.PropertiesReadCompleted;
            if (handler == null) return;
            handler(this, new EventArgs());
        }

        /// <summary>
        /// Clears the queue and raises completion as side effects, so callers only need to return
        /// on true.
        /// </summary>
        private bool IsCancelled()
        {
            if (this._cancellationToken.IsCancellationRequested == true)
            {
                _keysToRead.Clear();
                NotifyPropertiesRead();
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Pairs a read request with the number of bytes to read for it.
        /// </summary>
        class PendingRead
        {
            CommunicationMessage _message;
            int _length;

            internal PendingRead(CommunicationMessage dataKey, int length)
            {
                Message = dataKey;
                Length = length;
            }

            internal CommunicationMessage Message
            {
                get { return _message; }
                private set { _message = value; }
            }

            internal int Length
            {
                get { return _length; }
                private set { _length = value; }
            }
        }
    }
}
