/*
 * Picks wireless general-settings defaults from a model code and a three-part firmware version.
 * ResolveWirelessGeneralDefaults parses major, minor and micro once, then hands them to the DALI,
 * DALI OEM or one-to-ten-volt helper, according to which inherited group test matches. Within a
 * helper, nested checks compare each version part with a ResourceReader.GetInt value.
 */
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWirelessDefaults;

internal class ActiLumeWirelessGeneralDefaultsResolver : WirelessDeviceTypeMatcherBase
{
	/// <summary>
	/// Checks the model code against groups one, two and three in order, and returns on the first
	/// match. An unmatched or null code gets the DALI Zentevik 4_1_2 defaults.
	/// </summary>
	internal static IActiLumeWirelessGeneralDeviceSpecificDefaults ResolveWirelessGeneralDefaults(string llc, string firmwareVersion)
	{
		// The three-output overload is needed because the DALI helper tests the micro number as
		// well.
		VersionParser.ParseVersion(firmwareVersion, out int firmwareVersionMajor, out int firmwareVersionMinor, out int firmwareVersionMicro);

		if (MatchesWirelessTypeOne(llc))
		{
			return GetDaliGeneralDefaults(firmwareVersionMajor, firmwareVersionMinor, firmwareVersionMicro);
		}

		if (MatchesWirelessTypeTwo(llc))
		{
			return GetDaliGeneralOemDefaults(firmwareVersionMajor, firmwareVersionMinor, firmwareVersionMicro);
		}

		if (MatchesWirelessTypeThree(llc))
		{
			return GetOneToTenVDefaults(firmwareVersionMajor, firmwareVersionMinor, firmwareVersionMicro);
		}

		return new ActiLumeWirelessGeneralDaliZentevikDefaults_4_1_2();
	}

	/// <summary>
	/// Gives the 4_1_13 defaults only when major, minor and micro equal ResourceReader.GetInt(21),
	/// GetInt(4) and GetInt(75) respectively. A mismatch at any level falls through to the 4_1_2
	/// defaults.
	/// </summary>
	private static IActiLumeWirelessGeneralDeviceSpecificDefaults GetDaliGeneralDefaults(int firmwareVersionMajor, int firmwareVersionMinor, int firmwareVersionMicro)
	{
		if (firmwareVersionMajor == ResourceReader.GetInt(21))
		{
			if (firmwareVersionMinor == ResourceReader.GetInt(4))
			{
				int microVersion = ResourceReader.GetInt(75);

				// This is exact equality, not a lower bound: with major and minor matching, a
				// micro one above GetInt(75) still gets the 4_1_2 defaults.
				if (firmwareVersionMicro == microVersion)
				{
					return new ActiLumeWirelessGeneralDaliZentevikDefaults_4_1_13();
				}
			}
		}

		return new ActiLumeWirelessGeneralDaliZentevikDefaults_4_1_2();
	}

	private static IActiLumeWirelessGeneralDeviceSpecificDefaults GetDaliGeneralOemDefaults(int firmwareVersionMajor, int firmwareVersionMinor, int firmwareVersionMicro)
	{
		if (firmwareVersionMajor == ResourceReader.GetInt(21))
		{
			if (firmwareVersionMinor == ResourceReader.GetInt(4))
			{
				int firmwareVersion2 = ResourceReader.GetInt(3);

				if (firmwareVersionMicro > firmwareVersion2)
				{
					return new ActiLumeWirelessGeneralDaliOemDefaults_4_1_2();
				}
			}
		}

		return new ActiLumeWirelessGeneralDaliOemDefaults_4_1_2();
	}

	private static IActiLumeWirelessGeneralDeviceSpecificDefaults GetOneToTenVDefaults(int firmwareVersionMajor, int firmwareVersionMinor, int firmwareVersionMicro)
	{
		if (firmwareVersionMajor == ResourceReader.GetInt(21))
		{
			if (firmwareVersionMinor == ResourceReader.GetInt(4))
			{
				int firmwareVersion2 = ResourceReader.GetInt(3);

				if (firmwareVersionMicro > firmwareVersion2)
				{
					return new ActiLumeWirelessGeneralOneToTenVZentevikDefaults_4_1_2();
				}
			}
		}

		return new ActiLumeWirelessGeneralOneToTenVZentevikDefaults_4_1_2();
	}
}
