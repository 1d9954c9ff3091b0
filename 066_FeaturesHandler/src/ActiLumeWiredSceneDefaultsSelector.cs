using FeaturesHandler.ViewModel;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeDefaults;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWiredDefaults;

/// <summary>
/// Factors for intializing ActiLume wired device specific defaults for scene
/// </summary>
internal class ActiLumeWiredSceneDefaultsSelector : DefaultsTypeChecker
{
    /// <summary>
    /// Initializes device specific ActiLume wired defaults for scene based on the device properties
    /// </summary>
    /// <param name="typeName">Device type</param>
    /// <param name="firmwareVersion">Device firmware version</param>
    /// <returns>Device specific ActiLume wired defaults for scene</returns>
    internal static IActiLumeWiredSceneDeviceSpecificDefaults ResolveDefaults(string typeName, string firmwareVersion)
    {
        int firmwareVersionMajor;
        int firmwareVersionMinor;
        // The parsed major and minor are used only for Zentevik type names; other types skip them
        // and get the 2.0 defaults.
        VersionParser.ParseVersion(firmwareVersion, out firmwareVersionMajor, out firmwareVersionMinor);

        if (DefaultsTypeChecker.IsZentevikTypeName(typeName))
        {
            return ActiLumeWiredSceneDefaultsSelector.ResolveDefaults(firmwareVersionMajor, firmwareVersionMinor);
        }

        // Any type name that is not Zentevik falls through to the 2.0 scene defaults as well.
        return new ActiLumeWiredSceneDaliZentevikDefaults_2_0();
    }

    /// <summary>
    /// Initializes device specific ActiLume wired defaults for scene based on the device properties
    /// </summary>
    /// <param name="firmwareVersionMajor">Device firmware version major</param>
    /// <param name="firmwareVersionMinor">Device firmware version minor</param>
    /// <returns>Device specific ActiLume wired defaults for scene</returns>
    private static IActiLumeWiredSceneDeviceSpecificDefaults ResolveDefaults(int firmwareVersionMajor, int firmwareVersionMinor)
    {
        // Major 3 and every other version both return the same 2.0 defaults, so the version never
        // changes the result.
        if (firmwareVersionMajor == 3)
        {
            return new ActiLumeWiredSceneDaliZentevikDefaults_2_0();
        }

        // Default to latest defaults
        return new ActiLumeWiredSceneDaliZentevikDefaults_2_0();
    }
}
