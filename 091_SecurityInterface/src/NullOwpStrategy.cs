using CommLayer;
using DeviceLayerInterface;
using NetworkLayout;
using Utility;

namespace SecurityInterface
{
    /// <summary>
    /// For connections that have no write protection check: nothing is asked of the device and
    /// nothing stands in the way of the write.
    /// </summary>
    public class NullOwpStrategy : OwpStrategy
    {
        public override void VerifyPassword(byte[] password, ApplicationProfile profile, ICommunicationManager commManager, bool setPassword, NetworkNode node)
        {
            InvokePasswordVerified(OemProtectionStatus.OwpDisableSucess, string.Empty);
        }

        public override void VerifyPassword(string password, ApplicationProfile profile, ICommunicationManager commManager, bool setPassword, NetworkNode node)
        {
            InvokePasswordVerified(OemProtectionStatus.OwpDisableSucess, string.Empty);
        }

        public override void EndCommunication(ICommunicationManager commManager, IDeviceLayer devLayer)
        {
        }
    }
}
