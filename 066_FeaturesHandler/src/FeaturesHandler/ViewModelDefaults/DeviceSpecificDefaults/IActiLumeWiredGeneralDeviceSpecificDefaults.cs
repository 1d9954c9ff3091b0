namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults
{
    /// <summary>
    /// The defaults of the wired ActiLume general feature that depend on the device type and firmware version.
    /// </summary>
    public interface IActiLumeWiredGeneralDeviceSpecificDefaults
    {
        int Configuration { get; }

        int Mode { get; }

        int IrChannel { get; }

        int Region { get; }

        int OccupancySharing { get; }

        bool LocalDaylightSensing { get; }

        bool LocalPresenceSensing { get; }

        int PresenceSensorSensitivity { get; }

        int CalibratedSetpoint { get; }

        int NightModeHoldTime { get; }

        int NightModeBackgroundLevel { get; }

        int NightModeProlongTime { get; }

        bool SendHvacMessages { get; }

        bool DaliOccupancyReporting { get; }
    }
}
