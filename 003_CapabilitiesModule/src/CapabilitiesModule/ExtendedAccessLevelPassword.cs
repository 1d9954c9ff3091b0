using DeviceLayerInterface;

namespace CapabilitiesModule
{
    /// <summary>
    /// A password given as the bytes the device takes.
    /// </summary>
    public class ExtendedAccessLevelPassword : AccessLevelPassword
    {
        private readonly byte[] _password;

        public ExtendedAccessLevelPassword(byte[] password)
        {
            _password = password ?? new byte[0];
        }

        public override byte[] GetBytes()
        {
            return (byte[])_password.Clone();
        }
    }
}
