using System;
using NetworkLayout;

namespace NfcCommunication
{
    /// <summary>
    /// Discovery on NFC: the tag in the reader's field is the one device, so discover and identify
    /// report done at once.
    /// </summary>
    internal class DiscoverService
    {
        public event EventHandler DiscoveryDone;

        public event EventHandler IdentifyDone;

        public void Discover(NetworkNode rootNode)
        {
            DiscoveryDone?.Invoke(this, EventArgs.Empty);
        }

        public void Identify()
        {
            IdentifyDone?.Invoke(this, EventArgs.Empty);
        }
    }
}
