namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults
{
    /// <summary>
    /// The defaults of the wireless ActiLume general feature that depend on the device type and firmware version.
    /// </summary>
    public interface IActiLumeWirelessGeneralDeviceSpecificDefaults
    {
        int Region { get; }

        int Mode { get; }

        int IrChannel { get; }

        int CalibratedSetpoint { get; }

        bool BurnIn { get; }

        int SetpointCorrectionFactor { get; }

        int OccupancyModeOverride { get; }
    }
}
