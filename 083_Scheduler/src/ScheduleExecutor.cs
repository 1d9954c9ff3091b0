/*
 * Runs a schedule, a linked list of items, on a background thread against a chosen network node.
 * Command items go out through the communication manager, and data-container reads, writes, copies
 * and verifies go through the device layer. Start launches the run thread directly, unless the
 * schedule holds write or copy items; then it first opens a traceability session and launches the
 * thread from the SessionStarted handler. Replies arrive on callbacks: assigned transaction ids
 * are kept in a locked list, tagged with the selected item, and completions format a response and
 * raise ScheduleItemExecuted. The state event is raised when the loop ends, or later when the last
 * pending transaction completes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;
using Scheduler.Activity;
using Traceability;
using Utility;

namespace Scheduler
{
    public partial class ScheduleExecutor
    {

        /// <summary>
        /// Column names of the commands table, and the two type strings that are matched against
        /// CMD_TYPE values and produced by GetTypeAndName.
        /// </summary>
        private const string CMD_NAME_FIELD_NAME = "CMD_NAME";
        private const string CMD_TYPE_FIELD_NAME = "CMD_TYPE";
        private const string CMD_ID_FIELD_NAME = "CMD_ID";
        private const string COMMAND_TYPE = "Command";
        private const string DC_READ_TYPE = "Read Data Container";

        #region fields
        private readonly ICommunicationManager _commManager;
        private readonly IDeviceLayer _devLayer;
        private readonly ITraceabilityController _traceability;
        private readonly WaitPulse _waitPulse;
        /// <summary>
        /// Pending transactions. Callbacks on other threads add and remove entries, so every access
        /// in this class locks this collection.
        /// </summary>
        private readonly ICollection<TransactionIdData> _transactionsList = new LinkedList<TransactionIdData>();
        private NetworkNode _selectedNode;
        /// <summary>
        /// The node being executed. It is changed only through the CurrentNode setter, which
        /// ignores writes while not running.
        /// </summary>
        private LinkedListNode<ScheduleItem> _selectedItem;
        private bool _running;
        private bool _paused;
        /// <summary>
        /// Buffers shared between the run thread and the copy and verify read callbacks; they are
        /// written by one side and read by the other after the WaitPulse handoff.
        /// </summary>
        private byte[] _dataToCopy;
        private byte[] _dataToVerify;
        #endregion

        #region events
        public event EventHandler SelectedItemChanged;

        public event EventHandler<ScheduleStoppedEventArgs> ScheduleErrorMessage;

        public event EventHandler ScheduleStateChanged;

        public event EventHandler<ScheduleItemExecutedEventArgs> ScheduleItemExecuted;
        #endregion

        #region properties
        public Schedule Schedule { get; set; }

        /// <summary>
        /// Paused wins over the running flag, so after Pause without a run the state still reads
        /// Paused. Stop clears both flags and gives Stopped.
        /// </summary>
        public ScheduleExecutorState State
        {
            get
            {
                if (_running && !_paused) return ScheduleExecutorState.Running;
                if (_paused) return ScheduleExecutorState.Paused;
                return ScheduleExecutorState.Stopped;
            }
        }

        public ScheduleItem CurrentSelectedItem
        {
            get
            {
                // Reads the field once into a local, so the null check and the Value read see the
                // same node even if the run thread moves on between them.
                var current = _selectedItem;
                return (current == null) ? null : current.Value;
            }
        }

        public Commands GetCommands
        {
            get
            {
                // Null when there is no manager or no current layer; the members below treat null
                // as an empty command set.
                var commLayer = (_commManager == null) ? null : _commManager.GetCurrentCommunicationLayer;

                return (commLayer == null) ? null : commLayer.GetCommands();
            }
        }

        public List<string> GetTypeList
        {
            get
            {
                var commands = GetCommands;
                if (commands == null) return new List<string>();

                // Distinct CMD_TYPE values, in the order each first appears in the table.
                return commands.CommandsTable.AsEnumerable().GroupBy(c => c.Field<string>(CMD_TYPE_FIELD_NAME)).Select(g => g.Key).ToList();
            }
        }

        private LinkedListNode<ScheduleItem> CurrentNode
        {
            get { return _selectedItem; }
            set
            {
                // Writes are ignored when not running. After Stop, the loop's CurrentNode =
                // NextTodo() leaves the node unchanged, and the loop then exits on its _running
                // check.
                if (_running)
                {
                    _selectedItem = value;
                    OnSelectedItemChanged();
                }
            }
        }

        private bool IsFinished
        {
            get
            {
                lock (_transactionsList)
                {
                    // Finish uses this so the state event fires after the last reply when replies
                    // outlive the loop.
                    return _transactionsList.Count == 0 && _running == false;
                }
            }
        }

        #endregion

        #region public

        public IEnumerable<string> DeviceAddresses()
        {
            var commLayer = (_commManager == null) ? null : _commManager.GetCurrentCommunicationLayer;

            var devices = (commLayer == null) ? null : commLayer.DeviceAddresses();

            // Returns an empty list instead of null when no layer or devices are available.
            return devices ?? new List<string>();
        }

        /// <summary>
        /// Returns at once and the run happens on another thread. A null Schedule throws; an
        /// invalid one only raises ScheduleErrorMessage and starts nothing.
        /// </summary>
        public void Start(NetworkNode selectedNode)
        {
            if(Schedule == null) throw new ArgumentException("Schedule is empty");

            _selectedNode = selectedNode;
            if (Schedule.IsValid)
            {
                if (Schedule.ScheduleItems.OfType<DcItem>().Any(item => item.ItemType == DcItem.DcItemType.Write ||
                        item.ItemType == DcItem.DcItemType.Copy))
                {
                    // Subscribes before StartSession, so a SessionStarted raised inside that call
                    // is not missed.
                    _traceability.SessionStarted += OnSessionStarted;
                    _traceability.StartSession(_devLayer.SelectedDevice, TraceabilityProgrammerType.ProgramOTP, false);
                    return;
                }
                var thread = new Thread(RunScheduleThread) { Name = "Schedule run execute thread" };
                thread.Start();
            }
            else
            {
                ScheduleErrorBox(SchedulerResources.hn);
            }
        }

        public void Stop()
        {
            // Only clears the flags. The loop notices at its next check, a start-time wait
            // returns, the pause spin ends, and pending device requests are left to complete.
            _running = false;
            _paused = false;
            OnStateChanged();
        }

        public void Pause()
        {
            // Takes effect after the current item, because the loop spins on _paused only between
            // items.
            _paused = true;
            OnStateChanged();
        }

        public void Resume()
        {
            _paused = false;
            OnStateChanged();
        }

        public Dictionary<int, string> CommandsDictionary()
        {
            var commands = GetCommands;
            if (commands == null) return null;
            var res = new Dictionary<int, string>();

            foreach (DataRow row in commands.CommandsTable.Rows)
            {
                // Add throws if two rows share a CMD_ID.
                res.Add((int)row["CMD_ID"], (string)row["CMD_NAME"]);
            }
            return res;
        }

        public IEnumerable<int> GetCommandIds(string type)
        {
            var cmdTable = GetCommands;
            if (cmdTable == null) return new List<int>();

            // Ids of the rows whose CMD_TYPE equals type; the anonymous projection only carries
            // the id through.
            return cmdTable.CommandsTable.AsEnumerable().Where(c => c.Field<string>(CMD_TYPE_FIELD_NAME) == type)
                .Select(c => new { CmdId = c.Field<int>(CMD_ID_FIELD_NAME) })
                .Select(c => c.CmdId).ToList();
        }
        #endregion

        #region private

        #region utils
        /// <summary>
        /// The lookup and the removal each take the lock, but the completion handler runs outside
        /// it, so ScheduleItemExecuted subscribers never run while the list is locked. An unknown
        /// id raises no item event, and the removal does nothing.
        /// </summary>
        private void Finish(CommunicationMessage msg)
        {
            TransactionIdData data;
            lock (_transactionsList)
            {
                data = GetTransactionData(msg.TransactionId);
            }
            if(data != null) OnCommunicationCompleted(data, msg);
            lock (_transactionsList)
            {
                RemoveTransactionData(msg.TransactionId);
            }
            if(IsFinished) OnStateChanged();
        }

        /// <summary>
        /// Adapts the CmdWrite completion callback to Finish; null messages are dropped.
        /// </summary>
        private void OnCommandDataChanged(CommunicationMessage key)
        {
            if (key == null) return;

            Finish(key);
        }

        /// <summary>
        /// Adapts the DataContainerRead event signature to Finish.
        /// </summary>
        private void Finish(object sender, DataChangedEventArgs args)
        {
            if (args == null || args.CommunicationMessage == null) return;

            Finish(args.CommunicationMessage);
        }

        private void OnTransactionIdAssigned(object sender, TransactionIdAssignedEventArgs args)
        {
            // A duplicate id is ignored. The item recorded is whatever item is selected when the
            // id arrives.
            lock (_transactionsList)
            {
                TryAddTransactionData(args.TransactionId);
            }
        }

        private void OnTransactionIdAssigned(int transactionId)
        {
            lock (_transactionsList)
            {
                TryAddTransactionData(transactionId);
            }
        }

        /// <summary>
        /// These helpers assume the caller already holds the _transactionsList lock.
        /// </summary>
        private void RemoveTransactionData(int transactionId)
        {
            var data = GetTransactionData(transactionId);
            if (data != null) _transactionsList.Remove(data);
        }

        private void TryAddTransactionData(int transactionId)
        {
            if(!ContainsTransactionId(transactionId)) AddTransactionData(transactionId);
        }

        private bool ContainsTransactionId(int transactionId)
        {
            return _transactionsList.Any(t => t.TransactionId == transactionId);
        }

        private void AddTransactionData(int transactionId)
        {
            _transactionsList.Add(new TransactionIdData(transactionId, CurrentSelectedItem));
        }

        private TransactionIdData GetTransactionData(int transactionId)
        {
            return _transactionsList.FirstOrDefault(t => t.TransactionId == transactionId);
        }
        #endregion

        #region events
        private void OnTraceabilityActionStop(object sender, EventArgs eventArgs)
        {
            Stop();
        }

        private void OnSessionStarted(object sender, EventArgs eventArgs)
        {
            // Unsubscribes first, because Start subscribes again on every call and handlers would
            // otherwise pile up. The run gets its own thread so the traceability event's thread is
            // not held by the loop.
            _traceability.SessionStarted -= OnSessionStarted;
            var thread = new Thread(RunScheduleAfterSessionStart);
            thread.Start();
        }

        private void RunExecuteSchedule(Schedule schedule)
        {
            // No node means the run ends without raising any event.
            if (_selectedNode == null) return;
            // _running must be true before the first CurrentNode assignment, or the setter would
            // discard it.
            _running = true;
            OnStateChanged();
            CurrentNode = schedule.ScheduleItems.First;
            while (CurrentNode != null)
            {
                if (!_running)
                {
                    break;
                }
                ExecuteScheduleItem(CurrentNode.Value);
                CurrentNode = NextTodo();
                while (_paused)
                {
                    // Busy-waits in 1 ms sleeps until Resume or Stop clears _paused.
                    Thread.Sleep(1);
                }
            }
            // The state event is raised here only if nothing is pending; otherwise Finish raises
            // it when the last reply is removed.
            ResetForCounters(schedule);
            _running = false;

            bool noTransactions;
            lock (_transactionsList)
            {
                noTransactions = !_transactionsList.Any();
            }
            if (noTransactions) OnStateChanged();
        }

        /// <summary>
        /// After an EndFor item, walks backward to its matching BeginFor, counting nested EndFor
        /// items. With items B1 B2 E2 E1 at E1: E2 makes forCount 1, B2 drops it to 0, and B1
        /// matches. With MaxCount 3, the first two arrivals return the BeginFor node, and the third
        /// resets the count to 0 and moves on, so the body runs three times. Having no match throws
        /// on the run thread.
        /// </summary>
        private LinkedListNode<ScheduleItem> NextTodo()
        {
            var endFor = CurrentNode.Value as EndForItem;
            if (endFor == null) return CurrentNode.Next;

            int forCount = 0;
            var node = CurrentNode.Previous;
            while (node != null)
            {
                var beginFor = node.Value as BeginForItem;
                if (beginFor != null)
                {
                    if (forCount == 0)
                    {
                        beginFor.CurrCount++;
                        if (beginFor.CurrCount != beginFor.MaxCount) return node;
                        beginFor.CurrCount = 0;
                        return CurrentNode.Next;
                    }
                    forCount--;
                }
                if (node.Value is EndForItem) forCount++;
                node = node.Previous;
            }
            throw new IndexOutOfRangeException(SchedulerResources.hw);
        }

        #endregion

        /// <summary>
        /// The start time compares only the time of day. With a start of 14:30:00 at 14:29:50, the
        /// difference is −10 s and the loop spins without sleeping until 14:30:00. A time already
        /// past runs at once. Item types other than commands and data containers only get the wait.
        /// </summary>
        private void ExecuteScheduleItem(ScheduleItem item)
        {
            if (item.UseStartTime) 
            {
                var startTime = new TimeSpan(item.StartTime.Hour, item.StartTime.Minute, item.StartTime.Second);
                TimeSpan currentTime = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                TimeSpan timeout = currentTime.Subtract(startTime);
                while (timeout.Ticks < 0)
                {
                    if (!_running) return;
                    currentTime = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                    timeout = currentTime.Subtract(startTime);
                }
            }
            else 
            {
                Thread.Sleep(item.TimeOut);
            }
            if (item is CmdItem) ExecuteScheduleItem(item as CmdItem);
            else if (item is DcItem) ExecuteScheduleItem(item as DcItem);
        }

        private void ExecuteScheduleItem(CmdItem item)
        {
            // The Simulator connection type executes no command items: the run reports it and
            // stops after the current step.
            if (_commManager.CurrentCommType == CommType.Simulator && _running)
            {
                ScheduleErrorBox(string.Format(SchedulerResources.ht, _commManager.CurrentCommType));
                _running = false;
                return;
            }
            // A non-default address uses a copy of the node with its address rebuilt from the node
            // type and the item's address; the shared _selectedNode is left unchanged.
            var selectedNode = _selectedNode;

            if (item.AddressType != AddressType.Default)
            {
                selectedNode = new NetworkNode(_selectedNode)
                {
                    Address = NetworkAddressFactory.Create(_selectedNode.Type, item.AddressType, item.Address)
                };
            }
            // Does not wait for the reply. The id arrives through OnTransactionIdAssigned and the
            // completion through OnCommandDataChanged.
            _commManager.CmdWrite(selectedNode, new[] { item.CmdId }, item.DataArray, OnCommandDataChanged, OnTransactionIdAssigned);
        }

        private void ExecuteScheduleItem(DcItem item)
        {
            // Invalid items are skipped without any error message.
            if (!item.IsValid())return;
            
            NetworkNode selectedNode;
            if (item.AddressType == AddressType.Default)
            {
                selectedNode = _selectedNode;
            }
            else
            {
                selectedNode = new NetworkNode(_selectedNode)
                {
                    Address = NetworkAddressFactory.Create(_selectedNode.Type, item.AddressType, item.Address)
                };
            }
            // Read is tracked like a command and reported through Finish. Write has no callbacks,
            // so it is neither tracked nor reported. Copy and Verify block the run thread until
            // their read callback pulses. Copy skips the write when that callback cleared
            // _running.
            switch (item.ItemType)
            {
                case DcItem.DcItemType.Read:
                    _devLayer.MemBankLoader.DataContainerRead(selectedNode, item.Dc, item.Field, Finish, OnTransactionIdAssigned);
                    break;
                case DcItem.DcItemType.Write:
                    _devLayer.MemBankLoader.DataContainerWriteArray(selectedNode, item.Dc, item.Field, item.DataArray, null);
                    break;
                case DcItem.DcItemType.Copy:
                    _devLayer.MemBankLoader.DataContainerRead(selectedNode, item.Dc, item.Field, OnCopyDataRead, null);
                    _waitPulse.Wait();
                    if (!_running) break;
                    _devLayer.MemBankLoader.DataContainerWriteArray(selectedNode, item.ToDc, item.ToField, _dataToCopy, null);
                    break;
                case DcItem.DcItemType.Verify:
                    _dataToVerify = item.DataArray;
                    _devLayer.MemBankLoader.DataContainerRead(selectedNode, item.Dc, item.Field, OnCompareDataRead, null);
                    _waitPulse.Wait();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(SchedulerResources.hl);
            }
        }

        private void RunScheduleThread()
        {
            RunExecuteSchedule(Schedule);
        }

        private void RunScheduleAfterSessionStart()
        {
            RunExecuteSchedule(Schedule);
        }

        /// <summary>
        /// Puts every BeginFor counter back to 0, so a stopped run does not leave partial counts
        /// for the next run.
        /// </summary>
        private void ResetForCounters(Schedule schedule)
        {
            foreach (var item in schedule.ScheduleItems)
            {
                var beginFor = item as BeginForItem;
                if (beginFor != null)
                {
                    beginFor.CurrCount = 0;
                }
            }
        }

        /// <summary>
        /// Reverses the reply bytes in place on little-endian hosts and stores an empty array when
        /// there is no data. Pulse is reached on failure too, so the waiting run thread resumes and
        /// then sees _running cleared.
        /// </summary>
        private void OnCopyDataRead(object sender, DataChangedEventArgs args)
        {
            if (args.CommunicationMessage.Result != Result.Success)
            {
                ScheduleErrorBox(SchedulerResources.hk);
                _running = false;
            }
            if (BitConverter.IsLittleEndian && args.CommunicationMessage.Data != null)
            {
                Array.Reverse(args.CommunicationMessage.Data);
            }
            _dataToCopy = args.CommunicationMessage.Data ?? new byte[0];
            _waitPulse.Pulse();
        }

        /// <summary>
        /// On a little-endian host, a raw reply of 02 01 is reversed to 01 02 and then compared
        /// with the item's data. A mismatch or a non-success result stops the run, and the pulse
        /// releases the run thread either way.
        /// </summary>
        private void OnCompareDataRead(object sender, DataChangedEventArgs args)
        {
            if (BitConverter.IsLittleEndian && args.CommunicationMessage.Data != null)
            {
                Array.Reverse(args.CommunicationMessage.Data);
            }
            var data = args.CommunicationMessage.Data ?? new byte[0];
            if (!data.SequenceEqual(_dataToVerify) || args.CommunicationMessage.Result != Result.Success)
            {
                ScheduleErrorBox(SchedulerResources.ir);
                _running = false;
            }
            _waitPulse.Pulse();
        }
        #endregion
        #region events

        private void OnSelectedItemChanged()
        {
            // Copying the delegate to a local avoids a race with a subscriber leaving between the
            // null check and the call.
            var handler = SelectedItemChanged;
            if (handler == null) return;
            var e = new EventArgs();
            handler(this, e);
        }

        private void ScheduleErrorBox(string message)
        {
            var handler = ScheduleErrorMessage;
            if (handler == null) return;
            handler(this, new ScheduleStoppedEventArgs(message));
        }

        private void OnStateChanged()
        {
            var handler = ScheduleStateChanged;
            if (handler == null) return;
            var e = new EventArgs();
            handler(this, e);
        }

        /// <summary>
        /// Returns early when IsTransactionValid rejects the data. Success replies are reversed in
        /// place on little-endian hosts and shown as hex, so bytes 1B 0A become "0A-1B". An error
        /// gives the enum name, and any other result gives an empty string. The event args carry
        /// the reversed array.
        /// </summary>
        private void OnCommunicationCompleted(TransactionIdData data, CommunicationMessage key)
        {
            if (!IsTransactionValid(data)) return;
            string commandType;
            string commandName;
            GetTypeAndName(data, out commandType, out commandName);
            int cmdId = 0;
            switch (commandType)
            {
                case COMMAND_TYPE:
                    // For commands, the id is the first element of Cmd, and a response is set only
                    // when that id has the Command type. Data-container reads leave cmdId at 0.
                    cmdId = key.Cmd[0];
                    if (GetCommandIds(COMMAND_TYPE).Contains(cmdId))
                    {
                        if (key.Result == Result.Success)
                        {
                            if (BitConverter.IsLittleEndian && key.Data != null)
                                Array.Reverse(key.Data);
                            data.TransactionItem.Response = key.Data != null ? BitConverter.ToString(key.Data) : string.Empty;
                        }
                        else if (key.Result == Result.Error)
                        {
                            data.TransactionItem.Response = Result.Error.ToString();
                        }
                        else
                        {
                            data.TransactionItem.Response = string.Empty;
                        }
                    }
                    break;
                case DC_READ_TYPE:
                    if (key.Result == Result.Success)
                    {
                        if (BitConverter.IsLittleEndian && key.Data != null)
                            Array.Reverse(key.Data);
                        data.TransactionItem.Response = key.Data != null ? BitConverter.ToString(key.Data) : string.Empty;
                    }
                    else if (key.Result == Result.Error)
                    {
                        data.TransactionItem.Response = Result.Error.ToString();
                    }
                    else
                    {
                        data.TransactionItem.Response = string.Empty;
                    }
                    break;
            }
            // Raised even when the item is neither kind, with a null type and name.
            if (ScheduleItemExecuted != null)
            {
                var ev = new ScheduleItemExecutedEventArgs(commandType, commandName, cmdId, key.Data, key.Result);
                ScheduleItemExecuted(this, ev);
            }
        }

        private void GetTypeAndName(TransactionIdData data, out string commandType, out string commandName)
        {
            // Exact type comparison, so subclasses of CmdItem or DcItem land in the null branch.
            // For a data container the Dc value serves as the name.
            if (data.TransactionItem.GetType() == typeof(CmdItem))
            {
                CmdItem item = (CmdItem)data.TransactionItem;
                commandType = COMMAND_TYPE;
                commandName = item.CmdName;
            }
            else if (data.TransactionItem.GetType() == typeof(DcItem))
            {
                DcItem item = (DcItem)data.TransactionItem;
                commandType = DC_READ_TYPE;
                commandName = item.Dc;
            }
            else
            {
                commandType = null;
                commandName = null;
            }
        }

        #endregion
    }
}
