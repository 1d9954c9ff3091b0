using System.Linq;
using FeaturesHandler.ViewModelDefaults;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;

/// <summary>
/// The defaults no device type gives values of its own for: the lowest value of the parameter's
/// range, off for a switch, and no linking values (the view model keeps its own).
/// </summary>
internal static class DeviceSpecificDefaultsExtensions
{
    internal static int GetProlongTimer(this IActiLumeModeDeviceSpecificDefaults defaults, int mode) => ActiLumeModeViewModelDefaults.ProlongTimerValues.Keys.Min();

    internal static int GetSmartTimer(this IActiLumeModeDeviceSpecificDefaults defaults, int mode) => ActiLumeModeViewModelDefaults.SmartTimerValues.Keys.Min();

    internal static int GetLightStatus(this IActiLumeModeDeviceSpecificDefaults defaults, int mode) => ActiLumeModeViewModelDefaults.LightStatusValues.Keys.Min();

    internal static int GetBackgroundLevel(this IActiLumeModeDeviceSpecificDefaults defaults, int mode) => ActiLumeModeViewModelDefaults.BackgroundLevels.Keys.Min();

    internal static int[] GetModeBasedLinkingValues(this IActiLumeModeDeviceSpecificDefaults defaults, int mode) => new int[0];

    internal static int GetOccupancyMode(this IActiLumeModeDeviceSpecificDefaults defaults, int mode, int group) => ActiLumeModeViewModelDefaults.OccupancyModes.Keys.Min();

    internal static bool GetDaylightRegulation(this IActiLumeModeDeviceSpecificDefaults defaults, int mode, int group) => false;

    internal static bool GetActivateDaylightRegulation(this IActiLumeModeDeviceSpecificDefaults defaults, int mode, int group) => false;

    internal static bool GetEnableDaylight(this IActiLumeSceneDeviceSpecificDefaults defaults, int scene, int group) => false;

    internal static bool GetOverrideDaylight(this IActiLumeSceneDeviceSpecificDefaults defaults, int scene, int group) => false;

    internal static int GetDimLevel(this IActiLumeSceneDeviceSpecificDefaults defaults, int scene, int group) => ActiLumeSceneViewModelDefaults.MinDimLevel;

    internal static int GetProlongTimer(this IActiLumeWiredModeDeviceSpecificDefaults defaults, int mode) => ActiLumeWiredModeViewModelDefaults.MinProlongTimer;

    internal static int GetSmartTimer(this IActiLumeWiredModeDeviceSpecificDefaults defaults, int mode) => ActiLumeWiredModeViewModelDefaults.MinSmartTimer;

    internal static int[] GetModeBasedLinkingValues(this IActiLumeWiredModeDeviceSpecificDefaults defaults, int mode) => new int[0];

    internal static int GetOccupancyMode(this IActiLumeWiredModeDeviceSpecificDefaults defaults, int mode, int group) => ActiLumeWiredModeViewModelDefaults.OccupancyModes.Keys.Min();

    internal static int GetSwitchOnLevel(this IActiLumeWiredModeDeviceSpecificDefaults defaults, int mode, int group) => ActiLumeWiredModeViewModelDefaults.MinSwitchOnLevel;

    internal static bool GetDaylightRegulation(this IActiLumeWiredModeDeviceSpecificDefaults defaults, int mode, int group) => false;

    internal static int GetDimLevel(this IActiLumeWiredSceneDeviceSpecificDefaults defaults, int scene, int group) => ActiLumeWiredSceneViewModelDefaults.MinDimLevel;

    internal static int GetDimBehavior(this IActiLumeWiredSceneDeviceSpecificDefaults defaults, int scene, int group) => ActiLumeWiredSceneViewModelDefaults.DimBehaviors.Keys.Min();

    internal static int GetHoldTimer(this IActiLumeWirelessModeDeviceSpecificDefaults defaults, int mode) => ActiLumeWirelessModeViewModelDefaults.MinHoldTimer;

    internal static int GetProlongTimer(this IActiLumeWirelessModeDeviceSpecificDefaults defaults, int mode) => ActiLumeWirelessModeViewModelDefaults.MinProlongTimer;

    internal static int GetLightStatus(this IActiLumeWirelessModeDeviceSpecificDefaults defaults, int mode) => ActiLumeWirelessModeViewModelDefaults.LightStatusValues.Keys.Min();

    internal static int GetBackgroundLevel(this IActiLumeWirelessModeDeviceSpecificDefaults defaults, int mode) => ActiLumeWirelessModeViewModelDefaults.MinBackgroundLevel;

    internal static int GetCalibratedSetpoint(this IActiLumeWirelessModeDeviceSpecificDefaults defaults, int mode) => ActiLumeWirelessModeViewModelDefaults.MinCalibratedSetpoint;

    internal static int GetRetentionTime(this IActiLumeWirelessModeDeviceSpecificDefaults defaults, int mode) => ActiLumeWirelessModeViewModelDefaults.RetentionTime.Keys.Min();
}
