using System.Collections.Generic;

namespace FeaturesHandler.ViewModelDefaults
{
	/// <summary>
	/// Provides Default structure for ActiLume Wired General ViewModel Values
	/// </summary>
	public static class ActiLumeWiredGeneralViewModelDefaults
	{
		/// <summary>
		/// Enumeration of Configurations
		/// </summary>
		public static Dictionary<int, string> Configurations => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(6557)},
			{ResourceReader.GetInt(4), StringResolver.GetString(6575)},
			{ResourceReader.GetInt(3), StringResolver.GetString(6543)}
		};

		/// <summary>
		/// Enumeration of IR Channels
		/// </summary>
		public static Dictionary<int, string> IrChannels => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(6649)},
			{ResourceReader.GetInt(4), StringResolver.GetString(6645)},
			{ResourceReader.GetInt(3), StringResolver.GetString(6655)},
			{ResourceReader.GetInt(62), StringResolver.GetString(6653)},
			{ResourceReader.GetInt(21), StringResolver.GetString(6643)},
			{ResourceReader.GetInt(52), StringResolver.GetString(6647)},
			{ResourceReader.GetInt(32), StringResolver.GetString(6651)},
		};

		/// <summary>
		/// Enumeration of Regions
		/// </summary>
		public static Dictionary<int, string> Regions => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(6625)},
			{ResourceReader.GetInt(4), StringResolver.GetString(6626)}
		};

		/// <summary>
		/// Enumeration of OccupancyModes
		/// </summary>
		public static Dictionary<int, string> OccupancyModes => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(7720)},
			{ResourceReader.GetInt(4), StringResolver.GetString(7697)},
			{ResourceReader.GetInt(3), StringResolver.GetString(7740)}
		};

		/// <summary>
		/// Enumeration of PresenceSensorSensitivityValues
		/// </summary>
		public static Dictionary<int, string> PresenceSensorSensitivityValues => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(7917)},
			{ResourceReader.GetInt(3), StringResolver.GetString(7888)}
		};

		/// <summary>
		/// Enumeration of MinCalibratedSetpoint
		/// </summary>
		public static int MinCalibratedSetpoint => ResourceReader.GetInt(0);

		/// <summary>
		/// Enumeration of MaxCalibratedSetpoint
		/// </summary>
		public static int MaxCalibratedSetpoint => ResourceReader.GetInt(95);
		
		/// <summary>
		/// Enumeration of NightModeHoldTimes
		/// </summary>
		public static Dictionary<int, string> NightModeHoldTimes => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(4), StringResolver.GetString(7892)},
			{ResourceReader.GetInt(3), StringResolver.GetString(7873)},
			{ResourceReader.GetInt(62), StringResolver.GetString(7883)},
			{ResourceReader.GetInt(21), StringResolver.GetString(7988)},
			{ResourceReader.GetInt(52), StringResolver.GetString(7969)},
			{ResourceReader.GetInt(32), StringResolver.GetString(7978)},
			{ResourceReader.GetInt(46), StringResolver.GetString(7959)},
			{ResourceReader.GetInt(45), StringResolver.GetString(7936)}
		}; 

		/// <summary>
		/// Enumeration of NightModeBackgroundLevels
		/// </summary>
		public static Dictionary<int, string> NightModeBackgroundLevels => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(7949)},
			{ResourceReader.GetInt(4), StringResolver.GetString(8055)},
			{ResourceReader.GetInt(3), StringResolver.GetString(8059)},
			{ResourceReader.GetInt(62), StringResolver.GetString(8063)},
			{ResourceReader.GetInt(21), StringResolver.GetString(8035)},
			{ResourceReader.GetInt(52), StringResolver.GetString(8039)},
			{ResourceReader.GetInt(32), StringResolver.GetString(8043)},
			{ResourceReader.GetInt(46), StringResolver.GetString(8047)}
		}; 
		
		/// <summary>
		/// Enumeration of NightModeProlongTimes
		/// </summary>
		public static Dictionary<int, string> NightModeProlongTimes => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(8019)},
			{ResourceReader.GetInt(4), StringResolver.GetString(7988)},
			{ResourceReader.GetInt(3), StringResolver.GetString(7959)},
			{ResourceReader.GetInt(62), StringResolver.GetString(8026)},
			{ResourceReader.GetInt(21), StringResolver.GetString(8007)},
			{ResourceReader.GetInt(52), StringResolver.GetString(8112)},
			{ResourceReader.GetInt(32), StringResolver.GetString(8124)},
			{ResourceReader.GetInt(85), StringResolver.GetString(7794)}
		}; 
	}
}
