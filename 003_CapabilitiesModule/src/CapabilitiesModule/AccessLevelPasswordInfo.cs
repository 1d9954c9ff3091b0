using DeviceLayerInterface;

namespace CapabilitiesModule
{
    /// <summary>
    /// An access level id with the password that opens it.
    /// </summary>
    public class AccessLevelPasswordInfo
    {
        public AccessLevelPasswordInfo(byte accessLevelId, AccessLevelPassword password)
        {
            AccessLevelId = accessLevelId;
            Password = password;
        }

        public byte AccessLevelId { get; private set; }

        public AccessLevelPassword Password { get; private set; }
    }
}
