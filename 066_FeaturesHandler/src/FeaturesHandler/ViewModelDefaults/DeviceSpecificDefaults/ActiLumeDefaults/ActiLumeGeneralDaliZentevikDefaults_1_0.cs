namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeDefaults
{
	/// <summary>
	/// Each property reads the resource table on every access, so values are not cached.
	/// </summary>
	public class ActiLumeGeneralDaliZentevikDefaults_1_0 : IActiLumeGeneralDeviceSpecificDefaults
	{
		/// <summary>
		/// The resistances the outdoor module temperature protection offers, and the light
		/// temperature table, which the device keeps as the extended model's resistance with a
		/// marker.
		/// </summary>
		public enum SelectableResistanceOptions
		{
			Off = MTPOutdoorResistanceOption.Off,
			PresenceDetector_480 = MTPOutdoorResistanceOption.PresenceDetector_480,
			ModelProtectionExtended_528 = MTPOutdoorResistanceOption.ModelProtectionExtended_528,
			LightTemperatureTableEnabled
		}

		public const int ACTILUME_PH8704_MTP_EXTEND_DEFAULT_RESISTANCE = (int)MTPOutdoorResistanceOption.ModelProtectionExtended_528;

		public int Region => ResourceReader.GetInt(0);

		public int Mode => ResourceReader.GetInt(4);

		public int CalibratedSetpoint => ResourceReader.GetInt(86);

		public int Configuration => ResourceReader.GetInt(4);

		/// <summary>
		/// A flag is true only when its resource value is non-zero.
		/// </summary>
		public bool SendHvacMessages => ResourceReader.GetInt(0) != 0;

		public int OccupancySharing => ResourceReader.GetInt(4);

		public int FadeTime => ResourceReader.GetInt(4);

		public int IrChannel => ResourceReader.GetInt(0);

		/// <summary>
		/// BurnIn and WalkTest use the same resource entry as SendHvacMessages, so they are always
		/// equal.
		/// </summary>
		public bool BurnIn => ResourceReader.GetInt(0) != 0;

		public bool WalkTest => ResourceReader.GetInt(0) != 0;
	}
}
