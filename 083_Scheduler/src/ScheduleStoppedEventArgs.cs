using System;

namespace Scheduler
{
    /// <summary>
    /// Class containing the Event args for the <see cref="Schedule.Run"/> method.
    /// </summary>
    public class ScheduleStoppedEventArgs : EventArgs
    {
        /// <summary>
        /// Instantiates a new <see cref="ScheduleStoppedEventArgs"/> using the given <paramref name="message"/>.
        /// </summary>
        /// <param name="message"></param>
        public ScheduleStoppedEventArgs(string message)
        {
            // Stored as given; a null or empty message is passed on unchanged, so handlers must
            // not assume text is present.
            Message = message;
        }

        /// <summary>
        /// The message describing the error that occured during the schedule execution.
        /// </summary>
        public string Message { get; }
    }
}
