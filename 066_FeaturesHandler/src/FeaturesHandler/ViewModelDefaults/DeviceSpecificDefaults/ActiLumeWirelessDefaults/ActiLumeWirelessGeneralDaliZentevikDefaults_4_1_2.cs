/*
 * Fallback general defaults, returned for unmatched model codes and for group-one firmware other
 * than the exact match. BurnIn is true whenever ResourceReader.GetInt(0) is nonzero.
 */
namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWirelessDefaults
{
	public class ActiLumeWirelessGeneralDaliZentevikDefaults_4_1_2 : IActiLumeWirelessGeneralDeviceSpecificDefaults
	{
		public int Region => ResourceReader.GetInt(0);

		public int Mode => ResourceReader.GetInt(4);

		public int IrChannel => ResourceReader.GetInt(0);

		public int CalibratedSetpoint => ResourceReader.GetInt(40);

		public bool BurnIn => ResourceReader.GetInt(0) != 0;

		public int SetpointCorrectionFactor => ResourceReader.GetInt(103);

		public int OccupancyModeOverride => ResourceReader.GetInt(0);
	}
}
