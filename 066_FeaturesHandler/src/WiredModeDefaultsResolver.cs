/*
 * Chooses the wired mode defaults from type name and firmware version. Type names that fail the
 * check get the 2_0 defaults, and matching ones are split by firmware version in the helper.
 */
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWiredDefaults;

internal class WiredModeDefaultsResolver : DefaultsTypeChecker
{
    internal static IActiLumeWiredModeDeviceSpecificDefaults ResolveWiredModeDefaults(string typeName, string firmwareVersion)
    {
        VersionParser.ParseVersion(firmwareVersion, out int firmwareVersionMajor, out int firmwareVersionMinor);
        if (IsZentevikTypeName(typeName))
        {
            return GetActiLumeWiredModeDefaults(firmwareVersionMajor, firmwareVersionMinor);
        }
        else
        {
            return new ActiLumeWiredModeDaliZentevikDefaults_2_0();
        }
    }

    private static IActiLumeWiredModeDeviceSpecificDefaults GetActiLumeWiredModeDefaults(int firmwareVersionMajor, int firmwareVersionMinor)
    {
        // With the resolved values written M and N, major M with minor below N gets 2_0; any other
        // major, or minor N or higher, gets 2_3.
        if (firmwareVersionMajor == ResourceReader.GetInt(3) && firmwareVersionMinor < ResourceReader.GetInt(62))
        {
            return new ActiLumeWiredModeDaliZentevikDefaults_2_0();
        }
        else
        {
            return new ActiLumeWiredModeDaliZentevikDefaults_2_3();
        }
    }
}
