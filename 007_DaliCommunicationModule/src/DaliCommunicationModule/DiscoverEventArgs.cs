/*
 * Event data for a discovery run, carrying a status message and the count of devices found, both
 * fixed at construction.
 */
using System;

namespace DaliCommunicationModule
{
    public class DiscoverEventArgs : EventArgs
    {
        public DiscoverEventArgs(string statusMessage, int numberOfDevicesFound)
        {
            StatusMessage = statusMessage;
            NumberOfDevicesFound = numberOfDevicesFound;
        }

        public string StatusMessage { get; private set; }
        public int NumberOfDevicesFound { get; private set; }
    }
}
