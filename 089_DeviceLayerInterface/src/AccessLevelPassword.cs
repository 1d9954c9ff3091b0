namespace DeviceLayerInterface
{
    /// <summary>
    /// The password that opens an access level of a device, in the form the device takes it.
    /// </summary>
    public abstract class AccessLevelPassword
    {
        public abstract byte[] GetBytes();
    }
}
