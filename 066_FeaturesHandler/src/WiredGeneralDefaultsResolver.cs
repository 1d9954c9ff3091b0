/*
 * Chooses the wired general defaults for a device from its type name and firmware version. The
 * version is parsed into major and minor, and the type check decides whether the firmware-based
 * helper runs. Every path here still returns a new ActiLumeWiredGeneralDaliZentevikDefaults_2_0,
 * so neither input changes the result.
 */
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWiredDefaults;

internal class WiredGeneralDefaultsResolver : DefaultsTypeChecker
{
    internal static IActiLumeWiredGeneralDeviceSpecificDefaults ResolveWiredGeneralDefaults(string typeName, string firmwareVersion)
    {
        VersionParser.ParseVersion(firmwareVersion, out int firmwareVersionMajor, out int firmwareVersionMinor);
        if (IsZentevikTypeName(typeName))
        {
            return GetActiLumeWiredGeneralDefaults(firmwareVersionMajor, firmwareVersionMinor);
        }
        else
        {
            return new ActiLumeWiredGeneralDaliZentevikDefaults_2_0();
        }
    }

    private static IActiLumeWiredGeneralDeviceSpecificDefaults GetActiLumeWiredGeneralDefaults(int firmwareVersionMajor, int firmwareVersionMinor)
    {
        if (firmwareVersionMajor == ResourceReader.GetInt(3))
        {
            return new ActiLumeWiredGeneralDaliZentevikDefaults_2_0();
        }
        else
        {
            return new ActiLumeWiredGeneralDaliZentevikDefaults_2_0();
        }
    }
}
