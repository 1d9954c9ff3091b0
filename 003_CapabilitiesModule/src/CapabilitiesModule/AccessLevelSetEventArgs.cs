using System;
using DeviceLayerInterface;

namespace CapabilitiesModule
{
    /// <summary>
    /// The access level that was to be opened on a device (null when it was closed or unknown) and
    /// whether the device took it.
    /// </summary>
    public class AccessLevelSetEventArgs : EventArgs
    {
        public AccessLevelSetEventArgs(AccessLevel accessLevel, bool result)
        {
            AccessLevel = accessLevel;
            Result = result;
        }

        public AccessLevel AccessLevel { get; private set; }

        public bool Result { get; private set; }
    }
}
