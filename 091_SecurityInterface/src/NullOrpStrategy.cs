using DeviceLayerInterface;
using NetworkLayout;
using Utility;

namespace SecurityInterface
{
    /// <summary>
    /// For connections that have no read protection: no password is asked for and none is set.
    /// </summary>
    public class NullOrpStrategy : OrpStrategy
    {
        public override bool UserNeedToPresentPassword(ApplicationProfile profile)
        {
            return false;
        }

        public override void SetPassword(byte accessLevelId, byte[] password, ApplicationProfile profile, NetworkNode node)
        {
            InvokePasswordSet(OemProtectionStatus.NoProtection, string.Empty);
        }

        public override void SetPassword(AccessLevel accessLevel, NetworkNode node)
        {
            InvokePasswordSet(OemProtectionStatus.NoProtection, string.Empty);
        }
    }
}
