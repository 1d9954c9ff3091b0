using System;
using CommLayerInterface;

namespace DeviceLayerInterface
{
    /// <summary>
    /// The reply to a data container read or write.
    /// </summary>
    public class DataChangedEventArgs : EventArgs
    {
        public DataChangedEventArgs(CommunicationMessage communicationMessage)
        {
            CommunicationMessage = communicationMessage;
        }

        public CommunicationMessage CommunicationMessage { get; private set; }
    }
}
