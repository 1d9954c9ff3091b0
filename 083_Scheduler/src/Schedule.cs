/*
 * Keeps an ordered linked list of schedule items (commands, memory banks and paired begin/end for
 * markers) and reports edits through two events. ScheduleChanged fires after structural edits such
 * as adds, removals and moves, and ScheduleItemChanged fires when a held item raises
 * PropertyChanged. Every path that puts an item into the list subscribes it, and every path that
 * takes one out unsubscribes it. Removing or moving items keeps each begin/end for pair together
 * and in order. Items is the serialized view, and assigning it replaces the whole list through
 * ScheduleItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Scheduler.Activity;

namespace Scheduler
{
    public class Schedule
    {
        /// <summary>
        /// Upgrade treats versions 0 to 2 as upgradeable to this value, and treats 3 and this value
        /// as already current.
        /// </summary>
        private const int SCHEDULE_VERSION = 4;

        /// <summary>
        /// List order is execution order. The begin and end for markers in it are expected to nest
        /// like brackets.
        /// </summary>
        private LinkedList<ScheduleItem> _items = new LinkedList<ScheduleItem>();

        private bool _showMemoryBankDetails;

        public Schedule()
        {
            FileVersion = SCHEDULE_VERSION;
        }

        /// <summary>
        /// Chains to the parameterless constructor so FileVersion starts at the current version.
        /// </summary>
        public Schedule(bool showMemoryBankDetails, Dictionary<int, string> commandsDictionary) : this()
        {
            _showMemoryBankDetails = showMemoryBankDetails;
            CommandsDictionary = commandsDictionary;
        }

        public event EventHandler<SchedulerChangedEventArgs> ScheduleChanged;

        public event EventHandler ScheduleItemChanged;

        [XmlIgnore]
        public Dictionary<int, string> CommandsDictionary { get; set; }

        [XmlIgnore]
        public bool IsValid =>  _items.Aggregate(true, (current, item) => current & item.IsValid());

        [XmlIgnore]
        public LinkedList<ScheduleItem> ScheduleItems
        {
            get => _items;
            // ClearAll unsubscribes and clears the old list, raising ObjectRemoved if it had
            // items, before the new list is stored and each of its items is subscribed.
            private set
            {
                ClearAll();
                _items = value;
                foreach (ScheduleItem scheduleItem in _items)
                    scheduleItem.PropertyChanged += ScheduleItem_PropertyChanged;
            }
        }

        [XmlIgnore]
        public bool ShowMemoryBankDetails
        {
            get => _showMemoryBankDetails;
            set => _showMemoryBankDetails = value;
        }
        /// <summary>
        /// When read from XML, the value from the file replaces the constructor default, which lets
        /// Upgrade judge the loaded version.
        /// </summary>
        [XmlAttribute(AttributeName = "ScheduleVersion")]
        public int FileVersion { get; set; }

        /// <summary>
        /// The getter returns a snapshot array, so changing that array does not change the
        /// schedule. The setter copies the array into a new list and goes through ScheduleItems so
        /// the items get subscribed.
        /// </summary>
        public ScheduleItem[] Items
        {
            get => _items.ToArray();
            set => ScheduleItems = new LinkedList<ScheduleItem>(value);
        }

        /// <summary>
        /// Calls the one-argument overload, not the event handler, to copy the current
        /// ShowMemoryBankDetails setting onto every DcItem.
        /// </summary>
        public void ParseMemoryBankDetails(){
            foreach (ScheduleItem scheduleItem in _items)
                ScheduleItem_PropertyChanged(scheduleItem);
        }

        /// <summary>
        /// A CmdItem whose CmdId is not a key in CommandsDictionary keeps its old name.
        /// </summary>
        public void UpdateCommandNames(){
            foreach (var scheduleItem in ScheduleItems)
                UpdateCmdName(scheduleItem);
        }

        public void CleanCommandResponses()
        {
            foreach (var scheduleItem in ScheduleItems)
                scheduleItem.Response = string.Empty;
        }

        /// <summary>
        /// For example, version 2 becomes 4, version 3 is left as 3, and 5 or -1 throws.
        /// </summary>
        public void Upgrade()
        {
            switch (FileVersion)
            {
                case 0:
                case 1:
                case 2:
                    FileVersion = SCHEDULE_VERSION;
                    break;
                case 3:
                case SCHEDULE_VERSION:
                    break;
                default:
                    throw new InvalidOperationException(SchedulerResources.InvalidScheduleFileVersion);
            }
        }

        public void Add(ScheduleItemType type)
        {
            // Count-1 sends the helpers into their append branch. On an empty list the index is
            // -1, which still equals Count-1, so the item is added with AddLast.
            var index = ScheduleItems.Count-1;
            switch (type)
            {
                case ScheduleItemType.Command:
                    AddCommand(index);
                    break;
                case ScheduleItemType.MemoryBank:
                    AddMemoryBank(index);
                    break;
                case ScheduleItemType.ForLoop:
                    AddFor(index);
                    break;
                default:
                    return;
            }

            OnScheduleChanged();
        }

        public void InsertAfter(ScheduleItemType type, int index)
        {
            // An out-of-range index returns silently and raises no event.
            if(!ValidScheduleItemIndex(index))
                return;
            
            switch (type)
            {
                case ScheduleItemType.Command:
                    AddCommand(index);
                    break;
                case ScheduleItemType.MemoryBank:
                    AddMemoryBank(index);
                    break;
                case ScheduleItemType.ForLoop:
                    AddFor(index);
                    break;
                default:
                    return;
            }

            OnScheduleChanged();
        }

        /// <summary>
        /// Removing either marker of a for loop also removes its partner, and only one
        /// ObjectRemoved event is raised. For example, with [Begin, Cmd, End], Remove(0) leaves
        /// [Cmd].
        /// </summary>
        public void Remove(int index)
        {
            if(!ValidScheduleItemIndex(index))
                return;

            var toRemove = ScheduleItems.ElementAt(index);
            toRemove.PropertyChanged -= ScheduleItem_PropertyChanged;

            // Removing a begin for also removes its end for
            if (toRemove is BeginForItem beginFor)
            {
                var end = ExtractCorrespondingWhileEnd(beginFor);
                ScheduleItems.Remove(end);
                // Unsubscribing...
                end.PropertyChanged -= ScheduleItem_PropertyChanged;
            }
            // Removing an end for also removes its begin for
            else if (toRemove is EndForItem endFor)
            {
                var begin = ExtractCorrespondingWhileBegin(endFor);
                ScheduleItems.Remove(begin);
                // Unsubscribing...
                begin.PropertyChanged -= ScheduleItem_PropertyChanged;
            }
            
            ScheduleItems.Remove(toRemove);

            OnScheduleItemRemoved();
        }

        public void ClearAll()
        {
            // An empty schedule returns without raising ObjectRemoved.
            if (ScheduleItems.Count <= 0)
                return;

            foreach (var scheduleItem in ScheduleItems)
                scheduleItem.PropertyChanged -= ScheduleItem_PropertyChanged;

            ScheduleItems.Clear();

            OnScheduleItemRemoved();
        }

        /// <summary>
        /// Moves the item one place up by unlinking it and re-adding it before its predecessor's
        /// node.
        /// </summary>
        public void MoveUpTheList(int index)
        {
            if (!ValidScheduleItemIndex(index))
                return;

            if(index == 0) return;

            var toMove = ScheduleItems.ElementAt(index);

            LinkedListNode<ScheduleItem> previous;
            previous = ScheduleItems.Find(toMove);
            previous = previous.Previous;

            if (previous == null) 
                throw new ArgumentNullException(SchedulerResources.NotFoundExceptionOnListChange);
            // Refuses to move an end for above the begin for directly before it.
            if(!ScheduleItem_AllowChanges(previous.Value, toMove)) return;

            ScheduleItems.Remove(toMove);
            ScheduleItems.AddBefore(previous, toMove);
            OnScheduleItemMovedUp();
        }

        /// <summary>
        /// For example, with [Cmd, Begin, End], MoveDown(1) is refused, while MoveDown(0) gives
        /// [Begin, Cmd, End] and moves the command into the loop body.
        /// </summary>
        public void MoveDownTheList(int index)
        {
            if (!ValidScheduleItemIndex(index))
                return;

            if(index == ScheduleItems.Count-1) return;

            var toMove = ScheduleItems.ElementAt(index);

            LinkedListNode<ScheduleItem> previous;
            previous = ScheduleItems.Find(toMove);
            var next = previous.Next;
            if (next == null)
                throw new ArgumentNullException(SchedulerResources.NotFoundExceptionOnListChange);

            var nextItem = next.Value;
            // Refuses to move a begin for below the end for directly after it.
            if(!ScheduleItem_AllowChanges(toMove, nextItem)) return;

            ScheduleItems.Remove(toMove);
            ScheduleItems.AddAfter(next, toMove);
            OnScheduleItemMovedDown();
        }
        
        private void AddCommand(int index)
        {
            var newItem = new CmdItem();
            // The default CmdId of a new CmdItem must be a key in CommandsDictionary. Otherwise
            // the indexer throws before anything is added to the list.
            newItem.CmdName = CommandsDictionary[newItem.CmdId];

            // Any index other than the last, for example 0 in a three-item list, inserts directly
            // after the node found for the item at that index.
            if (index != ScheduleItems.Count - 1)
            {
                var current = ScheduleItems.ElementAt(index);
                var node = ScheduleItems.Find(current);
                ScheduleItems.AddAfter(node, newItem);
            }
            else
                ScheduleItems.AddLast(newItem);

            newItem.PropertyChanged += ScheduleItem_PropertyChanged;
        }

        private void AddMemoryBank(int index)
        {
            // The new memory bank takes the schedule's current detail setting.
            var newItem = new DcItem(){ShowMemoryBankDetails = _showMemoryBankDetails};

            if (index != ScheduleItems.Count - 1)
            {
                var current = ScheduleItems.ElementAt(index);
                var node = ScheduleItems.Find(current);
                ScheduleItems.AddAfter(node, newItem);
            }
            else
                ScheduleItems.AddLast(newItem);

            newItem.PropertyChanged += ScheduleItem_PropertyChanged;
        }

        /// <summary>
        /// Inserts a begin for directly followed by its end for, giving a loop with an empty body,
        /// and subscribes both markers.
        /// </summary>
        private void AddFor(int index)
        {
            var newBegin = new BeginForItem();
            var newEnd = new EndForItem();

            if (index != ScheduleItems.Count - 1)
            {
                var current = ScheduleItems.ElementAt(index);
                var node = ScheduleItems.Find(current);
                var next = ScheduleItems.AddAfter(node, newBegin);
                ScheduleItems.AddAfter(next, newEnd);
            }
            else
            {
                ScheduleItems.AddLast(newBegin);
                ScheduleItems.AddLast(newEnd);
            }

            newBegin.PropertyChanged += ScheduleItem_PropertyChanged;
            newEnd.PropertyChanged += ScheduleItem_PropertyChanged;
        }

        /// <summary>
        /// Any property change on an item clears that item's Response and then forwards the change.
        /// </summary>
        private void ScheduleItem_PropertyChanged(object sender, EventArgs e)
        {
            ((ScheduleItem) sender).Response = string.Empty;
            OnScheduleItemChanged(sender);
        }

        private void OnScheduleChanged()
        {
            ScheduleChanged?.Invoke(this, new SchedulerChangedEventArgs(SchedulerChangedEventArgs.ChangeAction.ObjectIncluded));
        }

        private void OnScheduleItemChanged(object changedItem)
        {
            // The sender passed on is the changed item, not the schedule.
            ScheduleItemChanged?.Invoke(changedItem, new EventArgs());
        }

        private void OnScheduleItemRemoved()
        {
            ScheduleChanged?.Invoke(this, new SchedulerChangedEventArgs(SchedulerChangedEventArgs.ChangeAction.ObjectRemoved));
        }

        private void OnScheduleItemMovedUp()
        {
            ScheduleChanged?.Invoke(this, new SchedulerChangedEventArgs(SchedulerChangedEventArgs.ChangeAction.ObjectMovedUp));
        }

        private void OnScheduleItemMovedDown()
        {
            ScheduleChanged?.Invoke(this, new SchedulerChangedEventArgs(SchedulerChangedEventArgs.ChangeAction.ObjectMovedDown));
        }

        private bool ValidScheduleItemIndex(int index)
        {
            // Valid indices run from 0 to Count-1. On an empty list no index is valid.
            return index < ScheduleItems.Count && index >= 0;
        }

        /// <summary>
        /// Walks forward from the begin for while counting nested loops. For example, in [B1, B2,
        /// E2, E1] starting at B1, B2 raises the count to 1, E2 brings it back to 0, and E1 is
        /// returned.
        /// </summary>
        private ScheduleItem ExtractCorrespondingWhileEnd(BeginForItem item)
        {
            var step = ScheduleItems.Find(item).Next;
            // A begin for at the very end of the list has no end to find.
            if (step == null) 
                throw new ArgumentNullException(SchedulerResources.ForEndNotFound);
            
            var countFors = 0;
            while (step != null)
            {
                if (countFors == 0 && step.Value is EndForItem)
                    return step.Value;

                // the counter tracks the level of enclosed for loops: a begin goes one level deeper,
                // an end comes back up
                if (step.Value is BeginForItem)
                    countFors++;

                if (step.Value is EndForItem)
                    countFors--;

                step = step.Next;
            }

            // Reached when the list ends before a matching end for is found.
            throw new ArgumentOutOfRangeException(SchedulerResources.ForEndNotFound);
        }


        /// <summary>
        /// Mirrors ExtractCorrespondingWhileEnd by walking backward, where each end for adds a
        /// nesting level and each begin for removes one.
        /// </summary>
        private ScheduleItem ExtractCorrespondingWhileBegin(EndForItem item)
        {
            var step = ScheduleItems.Find(item).Previous;
            if (step == null) 
                throw new ArgumentNullException(SchedulerResources.ForBeginNotFound);
            
            var countFors = 0;
            while (step != null)
            {
                if (countFors == 0 && step.Value is BeginForItem)
                    return step.Value;

                // the counter tracks the level of enclosed for loops: an end goes one level deeper,
                // a begin comes back up
                if (step.Value is BeginForItem)
                    countFors--;

                if (step.Value is EndForItem)
                    countFors++;

                step = step.Previous;
            }

            throw new ArgumentNullException(SchedulerResources.ForBeginNotFound);
        }

        /// <summary>
        /// The only pairing refused is a begin for directly followed by an end for, since swapping
        /// them would put the end before its begin.
        /// </summary>
        private bool ScheduleItem_AllowChanges(ScheduleItem firstItem, ScheduleItem secondItem)
        {
            // A begin for must not swap with the end for right after it
            return firstItem is BeginForItem 
                   ? !(secondItem is EndForItem) 
                   : true;
        }

        /// <summary>
        /// This overload is not an event handler. It only updates DcItem instances.
        /// </summary>
        private void ScheduleItem_PropertyChanged(ScheduleItem scheduleItem)
        {
            if(scheduleItem is DcItem dcItem)
                dcItem.ShowMemoryBankDetails = _showMemoryBankDetails;
        }

        private void UpdateCmdName(ScheduleItem scheduleItem)
        {
            if(scheduleItem is CmdItem cmdItem)
                if(CommandsDictionary.ContainsKey(cmdItem.CmdId))
                    cmdItem.CmdName = CommandsDictionary[cmdItem.CmdId];
        }

        /// <summary>
        /// Add and InsertAfter ignore values outside these three and raise no event for them.
        /// </summary>
        public enum ScheduleItemType
        {
            Command = 0,
            MemoryBank = 1,
            ForLoop = 2
        }
    }
}
