using System;

namespace Scheduler
{
    /// <summary>
    /// Tells how the list of a <see cref="Schedule"/> changed.
    /// </summary>
    public class SchedulerChangedEventArgs : EventArgs
    {
        public SchedulerChangedEventArgs(ChangeAction action)
        {
            Action = action;
        }

        public ChangeAction Action { get; }

        public enum ChangeAction
        {
            ObjectIncluded,
            ObjectRemoved,
            ObjectMovedUp,
            ObjectMovedDown
        }
    }
}
