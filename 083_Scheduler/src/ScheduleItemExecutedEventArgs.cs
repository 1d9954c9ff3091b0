using System;
using CommLayerInterface;

namespace Scheduler
{
    /// <summary>
    /// Class containing the Data that is given when an item in the <see cref="Schedule"/> has been executed.
    /// </summary>
    public class ScheduleItemExecutedEventArgs : EventArgs
    {
        /// <summary>
        /// The type of the command that has been executed.
        /// </summary>
        public string CmdType { get; }
        /// <summary>
        /// The name of the command that has been executed.
        /// </summary>
        public string CmdName { get; }
        /// <summary>
        /// The ID of the command that has been executed.
        /// </summary>
        public int CmdId { get; }
        /// <summary>
        /// The data that has been returned from the command. Can be null if the <see cref="Result"/> returned <see langword="false"/>.
        /// </summary>
        public byte[] Data { get; }
        /// <summary>
        /// The result of the command execution.
        /// </summary>
        public Result Result { get; }

        /// <summary>
        /// Creates a new Instance of <see cref="ScheduleItemExecutedEventArgs"/>.
        /// </summary>
        /// <param name="cmdType">The Type of the command that was executed.</param>
        /// <param name="cmdName">The Name of the command that was executed.</param>
        /// <param name="cmdId">The ID of the executed command.</param>
        /// <param name="data">The Data/Result of the command.</param>
        /// <param name="result">The result state of the command that was executed.</param>
        public ScheduleItemExecutedEventArgs(string cmdType, string cmdName, int cmdId, byte[] data, Result result)
        {
            // All values are stored as passed, with no checks; Data may be null when Result
            // reports failure, so handlers must test it before reading bytes.
            CmdType = cmdType;
            CmdName = cmdName;
            CmdId = cmdId;
            Data = data;
            // Result is kept next to Data so a handler can tell a failed command from one that
            // returned empty data.
            Result = result;
        }
    }
}
