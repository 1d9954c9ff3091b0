namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults
{
    /// <summary>
    /// The defaults of a wired ActiLume scene that depend on the device type and firmware version.
    /// </summary>
    public interface IActiLumeWiredSceneDeviceSpecificDefaults
    {
    }
}
