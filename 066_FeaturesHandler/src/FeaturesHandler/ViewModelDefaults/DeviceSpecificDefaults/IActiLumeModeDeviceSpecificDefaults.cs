namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults
{
    /// <summary>
    /// The defaults of an ActiLume mode that depend on the device type and firmware version.
    /// </summary>
    public interface IActiLumeModeDeviceSpecificDefaults
    {
        int GetHoldTimer(int mode);

        int GetGraceTimer(int mode);

        int GetRetentionTime(int mode);

        bool GetGraceFading(int mode);

        int[] GetGroupBasedLinkingValues(int mode);

        bool GetDaylightOverride(int mode, int group);

        bool GetDaylightSwitching(int mode, int group);

        int GetDaylightRegulationOffset(int mode, int group);
    }
}
