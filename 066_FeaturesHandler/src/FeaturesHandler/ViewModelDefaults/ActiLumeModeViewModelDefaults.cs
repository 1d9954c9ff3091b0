/*
 * Builds the integer-to-label option tables that the ActiLume mode view model offers for its
 * timers, light status, background levels, retention, linking, occupancy and daylight offsets.
 * Every property getter creates a new dictionary on each read, so a caller can change the
 * dictionary it receives without affecting later reads or other callers. Keys come from
 * ResourceReader.GetInt and labels come from StringResolver.GetString; the class keeps no state
 * and needs no call order. BackgroundLevels is the only table that is computed in a loop instead
 * of being listed entry by entry.
 */
using System.Collections.Generic;
using System.Globalization;

namespace FeaturesHandler.ViewModelDefaults
{
	/// <summary>
	/// Provides Default structure for ActiLume Mode ViewModel Values
	/// </summary>
	public static class ActiLumeModeViewModelDefaults
	{
		/// <summary>
		/// Default HoldTimerValues view for ActiLume Mode
		/// </summary>
		public static Dictionary<int, string> HoldTimerValues => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(7733)},
			{ResourceReader.GetInt(4), StringResolver.GetString(7691)},
			{ResourceReader.GetInt(3), StringResolver.GetString(7711)},
			{ResourceReader.GetInt(62), StringResolver.GetString(7685)},
			{ResourceReader.GetInt(21), StringResolver.GetString(7693)},
			{ResourceReader.GetInt(52), StringResolver.GetString(7680)},
			{ResourceReader.GetInt(32), StringResolver.GetString(7686)},
			{ResourceReader.GetInt(46), StringResolver.GetString(7706)}
		};
		/// <summary>
		/// Default Prologn Timer view for ActiLume Mode
		/// </summary>
		public static Dictionary<int, string> ProlongTimerValues => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(7735)},
			{ResourceReader.GetInt(4), StringResolver.GetString(7685)},
			{ResourceReader.GetInt(3), StringResolver.GetString(7686)},
			{ResourceReader.GetInt(62), StringResolver.GetString(7778)},
			{ResourceReader.GetInt(21), StringResolver.GetString(7805)},
			{ResourceReader.GetInt(52), StringResolver.GetString(7694)},
			{ResourceReader.GetInt(32), StringResolver.GetString(7806)},
			{ResourceReader.GetInt(85), StringResolver.GetString(7794)}
		};

		/// <summary>
		/// Default Smart Time view for ActiLume Mode
		/// </summary>
		public static Dictionary<int, string> SmartTimerValues => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(7735)},
			{ResourceReader.GetInt(4), StringResolver.GetString(7691)},
			{ResourceReader.GetInt(3), StringResolver.GetString(7711)},
			{ResourceReader.GetInt(62), StringResolver.GetString(7685)},
		};

		/// <summary>
		/// Default Grace Time view for ActiLume Mode
		/// </summary>
		public static Dictionary<int, string> GraceTimerValues => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(7735)},
			{ResourceReader.GetInt(4), StringResolver.GetString(7691)},
			{ResourceReader.GetInt(3), StringResolver.GetString(7711)},
			{ResourceReader.GetInt(62), StringResolver.GetString(7685)},
			{ResourceReader.GetInt(21), StringResolver.GetString(7693)},
			{ResourceReader.GetInt(52), StringResolver.GetString(7680)},
		};

		/// <summary>
		/// Default Light display Values view for ActiLume Mode
		/// </summary>
		public static Dictionary<int, string> LightStatusValues => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(7761)},
			{ResourceReader.GetInt(4), StringResolver.GetString(7783)},
		};

		/// <summary>
		/// Default  Values view for ActiLume Mode
		/// </summary>
		public static Dictionary<int, string> BackgroundLevels
		{
			// Each read rebuilds the whole table and calls ResourceReader again, so a caller that
			// uses the result more than once should keep a local copy.
			get
			{
				// The first entry is a single labelled key from GetInt(0), which is kept apart
				// from the numeric steps that the loop adds after it.
				var levels = new Dictionary<int, string>()
				{
					{ResourceReader.GetInt(0), StringResolver.GetString(7733)},
				};
				// The loop starts at GetInt(4) and steps by GetInt(4) up to and including
				// GetInt(46). The bound and the step are read again from ResourceReader on every
				// iteration. If the step is d and the upper bound is n·d, the loop adds the keys
				// d, 2d, up to n·d. The step has to be positive for the loop to end.
				for (int level = ResourceReader.GetInt(4); level <= ResourceReader.GetInt(46); level += ResourceReader.GetInt(4))
				{
					// Each label is the key multiplied by GetInt(69), formatted with the invariant
					// culture so the digits do not change with the user's locale. Add throws
					// ArgumentException if a key matches one already in the table, including the
					// GetInt(0) entry.
					levels.Add(level, (level * ResourceReader.GetInt(69)).ToString(CultureInfo.InvariantCulture));
				}
				// The returned table holds the GetInt(0) entry first, followed by the stepped keys
				// in ascending order.
				return levels;
			}
		}

		/// <summary>
		/// Default Retention Timers views for ActiLume Mode
		/// </summary>
		public static Dictionary<int, string> RetentionTimes => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(7735)},
			{ResourceReader.GetInt(4), StringResolver.GetString(7685)},
			{ResourceReader.GetInt(3), StringResolver.GetString(7686)},
			{ResourceReader.GetInt(62), StringResolver.GetString(7778)},
			{ResourceReader.GetInt(21), StringResolver.GetString(7805)},
			{ResourceReader.GetInt(52), StringResolver.GetString(7694)},
			{ResourceReader.GetInt(32), StringResolver.GetString(7806)},
			{ResourceReader.GetInt(46), StringResolver.GetString(7770)},
		};

		/// <summary>
		/// Default Linking Options view for ActiLume Mode
		/// </summary>
		public static Dictionary<int, string> LinkingOptions => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(7774)},
			{ResourceReader.GetInt(4), StringResolver.GetString(7758)},
			{ResourceReader.GetInt(3), StringResolver.GetString(7841)}
		};

		/// <summary>
		/// Default Occupancy Modes views for ActiLume Mode
		/// </summary>
		public static Dictionary<int, string> OccupancyModes => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(7846)},
			{ResourceReader.GetInt(4), StringResolver.GetString(7920)},
			{ResourceReader.GetInt(3), StringResolver.GetString(7835)}
		};

		/// <summary>
		/// Default Daylight Regulation Offset views for ActiLume Mode
		/// </summary>
		public static Dictionary<int, string> DaylightRegulationOffsets => new Dictionary<int, string>()
		{
			{ResourceReader.GetInt(0), StringResolver.GetString(7735)},
			{ResourceReader.GetInt(4), StringResolver.GetString(7711)},
			{ResourceReader.GetInt(3), StringResolver.GetString(7685)},
			{ResourceReader.GetInt(62), StringResolver.GetString(7693)},
			{ResourceReader.GetInt(21), StringResolver.GetString(7686)},
			{ResourceReader.GetInt(52), StringResolver.GetString(7911)},
			{ResourceReader.GetInt(32), StringResolver.GetString(7912)},
			{ResourceReader.GetInt(46), StringResolver.GetString(7778)}
		};
	} 

}
