using System;
using CommLayer;
using DeviceLayerInterface;
using NetworkLayout;
using Utility;

namespace SecurityInterface
{
    /// <summary>
    /// Checks a device's OEM write protection password in the way its connection allows; the
    /// outcome comes through <see cref="PasswordVerified"/>.
    /// </summary>
    public abstract class OwpStrategy
    {
        public event EventHandler<OemProtectionEventArgs> PasswordVerified;

        public abstract void VerifyPassword(byte[] password, ApplicationProfile profile, ICommunicationManager commManager, bool setPassword, NetworkNode node);

        /// <summary>
        /// The password as it is kept in a file, encrypted.
        /// </summary>
        public abstract void VerifyPassword(string password, ApplicationProfile profile, ICommunicationManager commManager, bool setPassword, NetworkNode node);

        public abstract void EndCommunication(ICommunicationManager commManager, IDeviceLayer devLayer);

        protected void InvokePasswordVerified(OemProtectionStatus status, string message)
        {
            PasswordVerified?.Invoke(this, new OemProtectionEventArgs(status, message));
        }
    }
}
