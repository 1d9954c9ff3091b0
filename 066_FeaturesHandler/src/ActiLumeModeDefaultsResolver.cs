/*
 * Chooses a mode defaults object from a type name and firmware version by the same parse,
 * type-match and major-version steps as the general resolver. Every path returns a new
 * ActiLumeModeDaliZentevikDefaults_1_0, so a different result needs each return changed.
 */
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;

internal class ActiLumeModeDefaultsResolver : DeviceTypeMatcherBase
{
	internal static IActiLumeModeDeviceSpecificDefaults ResolveModeDefaults(string typeName, string firmwareVersion)
	{
		VersionParser.ParseVersion(firmwareVersion, out int firmwareVersionMajor, out int firmwareVersionMinor);

		if (IsActiLumeDeviceType(typeName))
		{
			return GetActiLumeModeDaliDefaults(firmwareVersionMajor, firmwareVersionMinor);
		}

		return new ActiLumeModeDaliZentevikDefaults_1_0();
	}

	private static IActiLumeModeDeviceSpecificDefaults GetActiLumeModeDaliDefaults(int firmwareVersionMajor, int firmwareVersionMinor)
	{
		if (firmwareVersionMajor == ResourceReader.GetInt(4))
		{
			return new ActiLumeModeDaliZentevikDefaults_1_0();
		}

		return new ActiLumeModeDaliZentevikDefaults_1_0();
	}
}
