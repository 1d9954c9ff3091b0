using System;

namespace DaliCommunicationModule
{
    /// <summary>
    /// One frame seen on the bus, as the sniffer reports it; DaliCommLayer hands the same fields on
    /// as SniffingDataEventArgs.
    /// </summary>
    public class SniffingEventArgs : EventArgs
    {
        public string Data { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string TimeStamp { get; set; }
        public string IsAnswer { get; set; }
        public string FrameTimeStamp { get; set; }
        public string CommandId { get; set; }
        public string CommandName { get; set; }
        public string CommandType { get; set; }
        public string CommandAddress { get; set; }
    }
}
