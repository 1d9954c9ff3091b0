/*
 * Chooses a scene defaults object from a type name and firmware version by the same parse,
 * type-match and major-version steps as the general and mode resolvers. It returns a new
 * ActiLumeSceneDaliZentevikDefaults_1_0 on every path.
 */
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeDefaults;

internal class ActiLumeSceneDefaultsResolver : DeviceTypeMatcherBase
{
	internal static IActiLumeSceneDeviceSpecificDefaults ResolveSceneDefaults(string typeName, string firmwareVersion)
	{
		VersionParser.ParseVersion(firmwareVersion, out int firmwareVersionMajor, out int firmwareVersionMinor);

		// A type name unequal to the resolved string skips the version check entirely.
		if (IsActiLumeDeviceType(typeName))
		{
			return GetActiLumeSceneDaliDefaults(firmwareVersionMajor, firmwareVersionMinor);
		}

		return new ActiLumeSceneDaliZentevikDefaults_1_0();
	}

	private static IActiLumeSceneDeviceSpecificDefaults GetActiLumeSceneDaliDefaults(int firmwareVersionMajor, int firmwareVersionMinor)
	{
		if (firmwareVersionMajor == ResourceReader.GetInt(4))
		{
			return new ActiLumeSceneDaliZentevikDefaults_1_0();
		}

		return new ActiLumeSceneDaliZentevikDefaults_1_0();
	}
}
