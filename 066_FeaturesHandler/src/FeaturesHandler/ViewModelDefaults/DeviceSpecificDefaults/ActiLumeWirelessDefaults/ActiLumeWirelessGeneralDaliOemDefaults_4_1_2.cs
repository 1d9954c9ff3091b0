namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWirelessDefaults
{
	/// <summary>
	/// Chosen for the second wireless type group whatever its firmware version.
	/// </summary>
	public class ActiLumeWirelessGeneralDaliOemDefaults_4_1_2 : IActiLumeWirelessGeneralDeviceSpecificDefaults
	{
		public int Region => ResourceReader.GetInt(0);

		public int Mode => ResourceReader.GetInt(4);

		public int IrChannel => ResourceReader.GetInt(0);

		/// <summary>
		/// Same setpoint entry as the one-to-ten-volt variant, and a different one from the
		/// Zentevik DALI variants.
		/// </summary>
		public int CalibratedSetpoint => ResourceReader.GetInt(97);

		public bool BurnIn => ResourceReader.GetInt(0) != 0;

		public int SetpointCorrectionFactor => ResourceReader.GetInt(103);

		public int OccupancyModeOverride => ResourceReader.GetInt(4);
	}
}
