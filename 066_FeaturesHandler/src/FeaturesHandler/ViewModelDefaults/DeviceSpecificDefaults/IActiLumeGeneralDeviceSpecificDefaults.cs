namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults
{
    /// <summary>
    /// The defaults of the ActiLume general feature that depend on the device type and firmware version.
    /// </summary>
    public interface IActiLumeGeneralDeviceSpecificDefaults
    {
        int Region { get; }

        int Mode { get; }

        int CalibratedSetpoint { get; }

        int Configuration { get; }

        bool SendHvacMessages { get; }

        int OccupancySharing { get; }

        int FadeTime { get; }

        int IrChannel { get; }

        bool BurnIn { get; }

        bool WalkTest { get; }
    }
}
