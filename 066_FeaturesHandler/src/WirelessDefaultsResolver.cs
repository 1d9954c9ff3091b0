/*
 * Picks the wireless mode defaults for a device from its llc string and a three-part firmware
 * version. The base class's matchers are tried in a fixed order, each selecting a helper, and an
 * llc that none of them accepts falls back to ActiLumeWirelessModeDaliZentevikDefaults_4_1_2.
 */
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWirelessDefaults;

internal class WirelessDefaultsResolver : WirelessDeviceTypeMatcherBase
{
    internal static IActiLumeWirelessModeDeviceSpecificDefaults ResolveDefaults(string llc, string firmwareVersion)
    {
        VersionParser.ParseVersion(firmwareVersion, out int firmwareVersionMajor, out int firmwareVersionMinor, out int firmwareVersionMicro);
        // Checks run in this order and the first match wins, so an llc accepted by more than one
        // matcher gets the earliest branch.
        if (MatchesWirelessTypeOne(llc))
        {
            return GetActiLumeWirelessModeDefaults(firmwareVersionMajor, firmwareVersionMinor, firmwareVersionMicro);
        }
        if (MatchesWirelessTypeTwo(llc))
        {
            return GetActiLumeWirelessModeDaliOemDefaults(firmwareVersionMajor, firmwareVersionMinor, firmwareVersionMicro);
        }
        if (MatchesWirelessTypeThree(llc))
        {
            return GetActiLumeWirelessModeOneToTenVDefaults(firmwareVersionMajor, firmwareVersionMinor, firmwareVersionMicro);
        }
        return new ActiLumeWirelessModeDaliZentevikDefaults_4_1_2();
    }

    private static IActiLumeWirelessModeDeviceSpecificDefaults GetActiLumeWirelessModeDefaults(int firmwareVersionMajor, int firmwareVersionMinor, int firmwareVersionMicro)
    {
        // Only the one exact version triple built from these resolved values gets 4_1_13; any
        // other version gets 4_1_2.
        if (firmwareVersionMajor == ResourceReader.GetInt(21)
            && firmwareVersionMinor == ResourceReader.GetInt(4)
            && firmwareVersionMicro == ResourceReader.GetInt(75))
        {
            return new ActiLumeWirelessModeDaliZentevikDefaults_4_1_13();
        }
        return new ActiLumeWirelessModeDaliZentevikDefaults_4_1_2();
    }

    /// <summary>
    /// The version arguments are not read here; the OneToTenV and DaliOem helpers each return one
    /// fixed class.
    /// </summary>
    private static IActiLumeWirelessModeDeviceSpecificDefaults GetActiLumeWirelessModeOneToTenVDefaults(int firmwareVersionMajor, int firmwareVersionMinor, int firmwareVersionMicro)
    {
        return new ActiLumeWirelessModeOneToTenVZentevikDefaults_4_1_2();
    }

    private static IActiLumeWirelessModeDeviceSpecificDefaults GetActiLumeWirelessModeDaliOemDefaults(int firmwareVersionMajor, int firmwareVersionMinor, int firmwareVersionMicro)
    {
        return new ActiLumeWirelessModeDaliOemDefaults_4_1_2();
    }
}
