using System;
using DeviceLayerInterface;
using NetworkLayout;
using Utility;

namespace SecurityInterface
{
    /// <summary>
    /// Sets a device's OEM read protection password in the way its connection allows; the outcome
    /// comes through <see cref="PasswordSet"/>.
    /// </summary>
    public abstract class OrpStrategy
    {
        public event EventHandler<OemProtectionEventArgs> PasswordSet;

        public abstract bool UserNeedToPresentPassword(ApplicationProfile profile);

        public abstract void SetPassword(byte accessLevelId, byte[] password, ApplicationProfile profile, NetworkNode node);

        public abstract void SetPassword(AccessLevel accessLevel, NetworkNode node);

        protected void InvokePasswordSet(OemProtectionStatus status, string message)
        {
            PasswordSet?.Invoke(this, new OemProtectionEventArgs(status, message));
        }
    }
}
