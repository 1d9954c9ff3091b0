/*
 * General defaults returned only on the exact firmware match in the group-one helper. Each
 * property re-reads its ResourceReader entry on every access, and the entries match the 4_1_2 DALI
 * class property for property.
 */
namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWirelessDefaults
{
	public class ActiLumeWirelessGeneralDaliZentevikDefaults_4_1_13 : IActiLumeWirelessGeneralDeviceSpecificDefaults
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
