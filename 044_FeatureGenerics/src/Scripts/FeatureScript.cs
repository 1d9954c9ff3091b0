using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.Interfaces;
using NetworkLayout;
using Utility;
using Utility.Types;

namespace FeatureGenerics.Scripts
{
    /// <summary>
    /// Base for feature scripts: actions are queued per feature and run one at a time; an action is
    /// done once every transaction it started has been answered.
    /// </summary>
    public abstract class FeatureScript : IFeatureScript
    {
        private const byte LOCK_ADDR = 2;
        private const byte UNLOCK_BYTE = 85;
        private const byte LOCK_BYTE = 255;

        private const byte COMMAND_ADDR = 12;
        /// <summary>
        /// Ids of transactions sent but not yet answered; the current action is finished only when
        /// this list is empty.
        /// </summary>
        private readonly List<int> _transactionIdQueue = new List<int>();
        /// <summary>
        /// Guarded by its own lock, which also covers the transaction id list.
        /// </summary>
        private readonly NestedQueue<FeatureSubQueueTag, Action> _actionQueue = new NestedQueue<FeatureSubQueueTag, Action>();

        private readonly ICommunicationManager _communicationManager;

        private readonly CancellationToken _cancellationToken;

        private ICommunicationManager CommunicationManager => _communicationManager;

        private Action _currentAction;

        /// <summary>
        /// Cumulative result for the current feature; it is reset to true once the feature's result
        /// has been reported and ANDed with each response.
        /// </summary>
        private bool _readWriteResult = true;

        /// <summary>
        /// Script ids that the device's feature description names.
        /// </summary>
        public static class ScriptIDs
        {
            public const string F202Values = nameof(F202Values);
            public const string LanralinMultiChannelScript = nameof(LanralinMultiChannelScript);
        }

        protected FeatureScript(ICommunicationManager communicationManager, CancellationToken cancellationToken = null)
        {
            _communicationManager = communicationManager;
            _cancellationToken = cancellationToken;
            FeatureData = new Dictionary<string, DataTable>();
            _actionQueue.SubQueueBecameEmpty += FeatureSubQueueBecameEmptyHandler;
        }

        public abstract List<ushort> UsedMemoryBanks();

        #region Events

        public event EventHandler<FeatureEventArgs> FeatureReceived;

        public event EventHandler<FeatureEventArgs> FeatureWritten;

        public event EventHandler<FeatureEventArgs> FeatureReset;

        #endregion

        #region Properties

        public Dictionary<string, DataTable> FeatureData { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// The method fetches the data of the required features from the feature data fetched from device
        /// </summary>
        public DataTable GetData(string featureName)
        {
            return FeatureData[featureName];
        }

        /// <summary>
        /// The method calls the functionality on databank of the device to fetch the required feature payload
        /// </summary>
        public void ReadMemoryBank(ushort memoryBank, byte address, byte numberOfBytes, Action<CommunicationMessage> function, NetworkNode node)
        {
            CommunicationManager.DataContainerRead(node, memoryBank, address, numberOfBytes, DataChangedHandler(function), TransactionIdHandler);
        }

        /// <summary>
        /// The method calls the functionality on databank of the device to write feature data to device
        /// </summary>
        public void WriteMemoryBank(ushort memoryBank, byte address, byte[] data, NetworkNode node)
        {
            CommunicationManager.DataContainerWrite(node, memoryBank, address, data, DataChangedHandler(), TransactionIdHandler);
        }

        /// <summary>
        /// The method sets the read write status
        /// </summary>
        protected void SetReadWriteStatus(bool valueToSetTo)
        {
            _readWriteResult = valueToSetTo;
        }

        /// <summary>
        /// The method adds the feature data packets in my private queue of actions
        /// </summary>
        protected void QueueAction(Action action, string featureName, ReadWriteStatus readWriteStatus, NetworkNode node)
        {
            // If nothing is running, the new action starts at once on the calling thread while the
            // lock is held.
            FeatureSubQueueTag queueTag;
            lock (_actionQueue)
            {
                queueTag = new FeatureSubQueueTag(featureName, readWriteStatus, node);
                _actionQueue.EnqueueSingle(queueTag, action);
                if (_currentAction == null)
                {
                    InvokeNextActionInQueue();
                }
            }
        }

        /// <summary>
        /// The method adds the feature data packets as array of actions in my private queue of actions
        /// </summary>
        protected void QueueActions(List<Action> actions, string featureName, ReadWriteStatus readWriteStatus, NetworkNode node)
        {
            FeatureSubQueueTag queueTag;
            lock (_actionQueue)
            {
                queueTag = new FeatureSubQueueTag(featureName, readWriteStatus, node);
                _actionQueue.EnqueueSubQueue(queueTag, actions);
                if (_currentAction == null)
                {
                    InvokeNextActionInQueue();
                }
            }
        }

        /// <summary>
        /// The method adds the feature data packets as array of actions in my private queue of actions to existing queue
        /// </summary>
        protected void QueueActionsToExistingSubQueue(List<Action> actions, string featureName, ReadWriteStatus readWriteStatus, NetworkNode node)
        {
            lock (_actionQueue)
            {
                var queueTag = new FeatureSubQueueTag(featureName, readWriteStatus, node);
                foreach (var action in actions)
                {
                    _actionQueue.EnqueueSingleToExistingSubQueue(queueTag, action);
                }
                if (_currentAction == null)
                {
                    InvokeNextActionInQueue();
                }
            }
        }

        /// <summary>
        /// The method reads data on banks for the specific commands
        /// </summary>
        protected void ReadCommand(int command, Action<CommunicationMessage> function, NetworkNode node)
        {
            CommunicationManager.CmdRead(node, new[] {command}, DataChangedHandler(function), TransactionIdHandler);
        }

        /// <summary>
        /// The method writes data on banks for the specific commands
        /// </summary>
        protected void WriteCommand(int command, byte[] data, NetworkNode node)
        {
            CommunicationManager.CmdWrite(node, new[] {command}, data, DataChangedHandler(), TransactionIdHandler);
        }

        /// <summary>
        /// The method locks the memory banks
        /// </summary>
        protected void LockMemoryBank(ushort memoryBank, NetworkNode node)
        {
            CommunicationManager.DataContainerWrite(node, memoryBank, LOCK_ADDR, new byte[] {LOCK_BYTE}, DataChangedHandlerOperation(), TransactionIdHandler);
        }

        /// <summary>
        /// The method unlocks the memory banks
        /// </summary>
        protected void UnlockMemoryBank(ushort memoryBank, NetworkNode node)
        {
            CommunicationManager.DataContainerWrite(node, memoryBank, LOCK_ADDR, new byte[] {UNLOCK_BYTE}, DataChangedHandlerOperation(), TransactionIdHandler);
        }

        /// <summary>
        /// The methods formats the datapacket to required format and writes to device databank 
        /// </summary>
        protected void WriteCommandEntry(ushort memoryBank, byte command, byte[] data, NetworkNode node, bool lockMembank = true)
        {
            // The entry ends just before the command address, so its start moves back by the data
            // length; with 4 data bytes it starts at 8, data fills 8 to 11, the command byte goes
            // at 12 and the checksum at 13.
            var address = (byte) (COMMAND_ADDR - data.Length);
            // The checksum covers the data bytes and the command byte.
            var checkSum = Calculation.CalculateCheckSum(data, new[] {command});

            // Layout is data, then the command byte, then the checksum byte.
            var dataChunkPlusCommand = new byte[data.Length + 1 + 1]; //DATA+COMMAND+CHECKSUM


            Array.Copy(data, 0, dataChunkPlusCommand, 0, data.Length);

            dataChunkPlusCommand[data.Length] = command;
            dataChunkPlusCommand[data.Length + 1] = checkSum;
            // Unlock, write and lock go out as separate transactions in this order, and each is
            // tracked until it is answered.
            UnlockMemoryBank(memoryBank, node);
            WriteMemoryBank(memoryBank, address, dataChunkPlusCommand, node);
            // Pass false to leave the bank unlocked, for example when more entries follow.
            if (lockMembank)
                LockMemoryBank(memoryBank, node);
        }

        /// <summary>
        /// The method throws an event when new data is recieved by the ui from the device
        /// </summary>
        protected void InvokeFeatureReceivedEvent(string featureName,NetworkNode node, bool result)
        {
            var handler = FeatureReceived;
            if (handler != null)
                handler(this, new FeatureEventArgs(featureName, result,node));
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// The method adds the tranasctionId of the communicatuion message to the internal log
        /// </summary>
        private void TransactionIdHandler(int transactionId)
        {
            // The id is recorded under the queue lock so DataChangedHandlerMethod sees it before
            // the action is judged complete.
            lock (_actionQueue)
            {
                _transactionIdQueue.Add(transactionId);
            }
        }

        /// <summary>
        /// The method constructs the communicationlayer data change delegates
        /// </summary>
        private DataCollector.DataChangedHandler DataChangedHandler()
        {
            return DataChangedHandler(message => { });
        }

        /// <summary>
        /// The method implementes the communicationlayer data change delegates
        /// </summary>
        private DataCollector.DataChangedHandler DataChangedHandler(Action<CommunicationMessage> function)
        {
            DataCollector.DataChangedHandler handler = message =>
            {
                // Any response other than OkWithData makes the feature result false for the rest
                // of the feature.
                _readWriteResult = _readWriteResult && message.Result == (int)OperationResult.OkWithData;
                function(message);
                // Called after the caller's function so the function sees the message before the
                // queue moves on.
                DataChangedHandlerMethod(message);
            };
            return handler;
        }

        /// <summary>
        /// The method constructs the communicationlayer data change delegates with operation result
        /// </summary>
        private DataCollector.DataChangedHandler DataChangedHandlerOperation()
        {
            var handler = new DataCollector.DataChangedHandler(DequeTransactionId);
            return handler;
        }

        /// <summary>
        /// The method removes the tranasctionId of the communicatuion message from the internal log, once a response is recieved
        /// </summary>
        private void DataChangedHandlerMethod(CommunicationMessage message)
        {
            lock (_actionQueue)
            {
                // The id is expected to have been recorded already; if it is missing, IndexOf
                // returns -1 and RemoveAt throws.
                var index = _transactionIdQueue.IndexOf(message.TransactionId);
                _transactionIdQueue.RemoveAt(index);

                // Only when the last pending transaction of the action is answered is the action
                // removed and the next one started.
                if (!_transactionIdQueue.Any())
                {
                    _actionQueue.Dequeue();
                    InvokeNextActionInQueue();
                }
            }
        }

        /// <summary>
        /// The method proceides with the next action in the queue after validating various cases
        /// </summary>
        private void InvokeNextActionInQueue()
        {
            // On cancellation every queued action is dropped without running, and the result is
            // marked false.
            if (_cancellationToken != null && _cancellationToken.IsCancellationRequested)
            {
                lock (_actionQueue)
                {
                    while (!_actionQueue.IsEmpty)
                    {
                        _readWriteResult = false;
                        _actionQueue.Dequeue();
                    } // while
                } // lock
            }

            lock (_actionQueue)
            {
                _currentAction = null;
                if (!_actionQueue.IsEmpty)
                    _currentAction = _actionQueue.Peek();
            }

            if (_currentAction != null)
            {
                // Runs outside the lock; transactions it starts add their ids through
                // TransactionIdHandler.
                var action = _currentAction;
                action();
                lock (_actionQueue)
                {
                    // If the action started no transaction, it is complete at once, so it is
                    // removed and the next one runs here, recursively. An action whose replies
                    // came while it ran has been removed already.
                    if (!_transactionIdQueue.Any() && _currentAction == action)
                    {
                        _actionQueue.Dequeue();
                        InvokeNextActionInQueue();
                    }
                }
            }
        }

        /// <summary>
        /// The method raises the matching feature event once the actions of a feature are processed
        /// </summary>
        private void FeatureSubQueueBecameEmptyHandler(object sender, SubQueueBecameEmptyEventArgs<FeatureSubQueueTag> subQueueBecameEmptyEventArgs)
        {
            // Reports the feature whose sub queue just emptied, using the result gathered over all
            // of its actions.
            var featureName = subQueueBecameEmptyEventArgs.SubQueueTag.FeatureName;
            var status = subQueueBecameEmptyEventArgs.SubQueueTag.EProcessStatus;
            var node = subQueueBecameEmptyEventArgs.SubQueueTag.Node;
            EventHandler<FeatureEventArgs> handler;
            if (status == ReadWriteStatus.Read)

                handler = FeatureReceived;
            else if (status == ReadWriteStatus.Write)

                handler = FeatureWritten;
            else if (status == ReadWriteStatus.Reset)

                handler = FeatureReset;
            else
                throw new InvalidOperationException();

            var result = _readWriteResult;
            _readWriteResult = true;
            InvokeSubQueueBecameEmptyHandler(featureName, result, node, handler);
        }

        /// <summary>
        /// The method invokes the given feature event handler with the result of the feature
        /// </summary>
        private void InvokeSubQueueBecameEmptyHandler(string featureName, bool result, NetworkNode node, EventHandler<FeatureEventArgs> handler)
        {
            var eventDataInfo = new FeatureEventArgs(featureName, result, node);
            handler?.Invoke(this, eventDataInfo);
        }

        /// <summary>
        /// The method updates the read write result and removes the tranasctionId of the communicatuion message from the internal log
        /// </summary>
        private void DequeTransactionId(CommunicationMessage message)
        {
            // Lock and unlock writes affect the result the same way as data responses.
            _readWriteResult &= message.Result == (int)OperationResult.OkWithData;
            DataChangedHandlerMethod(message);
        }

        #endregion
    }
}
