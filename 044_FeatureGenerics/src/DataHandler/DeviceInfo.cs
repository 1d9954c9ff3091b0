/*
 * Holds a device name and a version string, with a copy constructor that duplicates both.
 */
namespace FeatureGenerics.DataHandler
{
	public class DeviceInfo
	{
		#region Public Properties
		public string DeviceName { get; set; }

		public string DeviceVersion { get; set; }
		#endregion // Public Properties

		#region Methods
		public DeviceInfo()
		{ }

		public DeviceInfo(DeviceInfo deviceInfo)
		{
			DeviceName = deviceInfo.DeviceName;
			DeviceVersion = deviceInfo.DeviceVersion;
		}
		#endregion // Methods
	}
}
