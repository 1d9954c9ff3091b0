namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeDefaults
{
	/// <summary>
	/// Each property reads the resource table on every access, so values are not cached.
	/// </summary>
	public class ActiLumeGeneralDaliZentevikDefaults_1_0 : IActiLumeGeneralDeviceSpecificDefaults
	{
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
