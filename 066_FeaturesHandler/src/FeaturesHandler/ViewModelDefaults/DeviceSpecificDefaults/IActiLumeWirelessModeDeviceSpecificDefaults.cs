namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults
{
    /// <summary>
    /// The defaults of a wireless ActiLume mode that depend on the device type and firmware version.
    /// </summary>
    public interface IActiLumeWirelessModeDeviceSpecificDefaults
    {
        int GetOccupancyMode(int mode, int group);
    }
}
