/*
 * Result of one OWP read, raised through PasswordReceived: whether the read succeeded, whether a
 * password is enabled, and its raw bytes, all set only by the constructor.
 */
using System;

namespace Security
{
    public class OwpEventArgs : EventArgs
    {
        public OwpEventArgs(bool success, bool passwordEnabled, byte[] passwordData = null) {
            Success = success;
            PasswordEnabled = passwordEnabled;
            PasswordData = passwordData;
        }

        public bool Success { get; private set; }
        public bool PasswordEnabled { get; private set; }
        public byte[] PasswordData { get; private set; }

    }
}
