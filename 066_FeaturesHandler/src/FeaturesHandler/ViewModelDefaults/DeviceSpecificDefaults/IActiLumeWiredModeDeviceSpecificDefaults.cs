namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults
{
    /// <summary>
    /// The defaults of a wired ActiLume mode that depend on the device type and firmware version.
    /// </summary>
    public interface IActiLumeWiredModeDeviceSpecificDefaults
    {
        int GetHoldTimer(int mode);

        int GetGraceTimer(int mode);

        int GetLightStatus(int mode);

        int GetRetentionTime(int mode);

        int GetBackgroundLevel(int mode);

        bool GetGraceFading(int mode);

        int GetDwellTime(int mode);

        int GetCalibratedSetpoint(int mode);

        int[] GetGroupBasedLinkingValues(int mode);

        bool GetDaylightOverride(int mode, int group);

        bool GetDaylightSwitching(int mode, int group);

        int GetDaylightRegulationOffset(int mode, int group);
    }
}
