/*
 * General defaults for group-three model codes. Compared with the DALI classes, Region and
 * OccupancyModeOverride read ResourceReader.GetInt(4) rather than GetInt(0), and
 * CalibratedSetpoint reads GetInt(97) rather than GetInt(40).
 */
namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWirelessDefaults
{
	public class ActiLumeWirelessGeneralOneToTenVZentevikDefaults_4_1_2 : IActiLumeWirelessGeneralDeviceSpecificDefaults
	{
		public int Region => ResourceReader.GetInt(4);

		public int Mode => ResourceReader.GetInt(4);

		public int IrChannel => ResourceReader.GetInt(0);

		public int CalibratedSetpoint => ResourceReader.GetInt(97);

		public bool BurnIn => ResourceReader.GetInt(0) != 0;

		public int SetpointCorrectionFactor => ResourceReader.GetInt(103);

		public int OccupancyModeOverride => ResourceReader.GetInt(4);
	}
}
