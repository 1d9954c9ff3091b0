/*
 * Chooses a general-settings defaults object from a device type name and firmware version. The
 * version is parsed, then the inherited type-name match is tested, and a match passes the version
 * numbers to GetActiLumeGeneralDaliDefaults. Every path yields a new
 * ActiLumeGeneralDaliZentevikDefaults_1_0.
 */
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeDefaults;

internal class ActiLumeGeneralDefaultsResolver : DeviceTypeMatcherBase
{
	internal static IActiLumeGeneralDeviceSpecificDefaults ResolveGeneralDefaults(string typeName, string firmwareVersion)
	{
		VersionParser.ParseVersion(firmwareVersion, out int firmwareVersionMajor, out int firmwareVersionMinor);

		if (IsActiLumeDeviceType(typeName))
		{
			return GetActiLumeGeneralDaliDefaults(firmwareVersionMajor, firmwareVersionMinor);
		}

		return new ActiLumeGeneralDaliZentevikDefaults_1_0();
	}

	/// <summary>
	/// Only the major number is compared, against ResourceReader.GetInt(4).
	/// </summary>
	private static IActiLumeGeneralDeviceSpecificDefaults GetActiLumeGeneralDaliDefaults(int firmwareVersionMajor, int firmwareVersionMinor)
	{
		if (firmwareVersionMajor == ResourceReader.GetInt(4))
		{
			return new ActiLumeGeneralDaliZentevikDefaults_1_0();
		}

		return new ActiLumeGeneralDaliZentevikDefaults_1_0();
	}
}
