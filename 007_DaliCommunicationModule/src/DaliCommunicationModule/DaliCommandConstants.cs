namespace DaliCommunicationModule
{
    internal static class Constant
    {
        internal const bool True = true;
        internal const bool False = false;
    }

    /// <summary>
    /// Command ids as CommandSend takes them.
    /// </summary>
    internal static class Command
    {
        /// <summary>
        /// Direct arc power control; the data byte is the level.
        /// </summary>
        internal const int DAPC = -1;
    }

    internal static class DaliCommand
    {
        /// <summary>
        /// QUERY CONTROL GEAR: sent to a group address, answered when the group has members.
        /// </summary>
        internal const int ReadGroup = 0x91;
    }
}

namespace DaliCommunicationModule.Dali
{
    internal enum DeviceType
    {
        GROUP_CONTROL_GEAR
    }
}
