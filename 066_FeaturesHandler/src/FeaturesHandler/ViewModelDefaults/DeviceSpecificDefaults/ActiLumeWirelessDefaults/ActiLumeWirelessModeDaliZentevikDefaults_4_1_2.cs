/*
 * Builds the same mode-to-row occupancy table as the 4_1_13 mode class, key for key, fresh on each
 * GetOccupancyMode call, and returns the value at the given mode and group. Rows are zeroed arrays
 * of ResourceReader.GetInt(4) length, with marked rows set at one index.
 */
namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWirelessDefaults
{
	using System.Collections.Generic;

	public class ActiLumeWirelessModeDaliZentevikDefaults_4_1_2 : IActiLumeWirelessModeDeviceSpecificDefaults
	{
		public int GetOccupancyMode(int mode, int group)
		{
			var occupancyModeDictionary = new Dictionary<int, int[]>();

			occupancyModeDictionary.Add(ResourceReader.GetInt(4), new int[ResourceReader.GetInt(4)]);
			occupancyModeDictionary.Add(ResourceReader.GetInt(3), new int[ResourceReader.GetInt(4)]);
			occupancyModeDictionary.Add(ResourceReader.GetInt(62), CreateMarkedGroups());
			occupancyModeDictionary.Add(ResourceReader.GetInt(21), CreateMarkedGroups());
			occupancyModeDictionary.Add(ResourceReader.GetInt(52), new int[ResourceReader.GetInt(4)]);
			occupancyModeDictionary.Add(ResourceReader.GetInt(32), new int[ResourceReader.GetInt(4)]);
			occupancyModeDictionary.Add(ResourceReader.GetInt(46), new int[ResourceReader.GetInt(4)]);
			occupancyModeDictionary.Add(ResourceReader.GetInt(45), new int[ResourceReader.GetInt(4)]);
			occupancyModeDictionary.Add(ResourceReader.GetInt(18), new int[ResourceReader.GetInt(4)]);
			occupancyModeDictionary.Add(ResourceReader.GetInt(69), new int[ResourceReader.GetInt(4)]);
			occupancyModeDictionary.Add(ResourceReader.GetInt(17), CreateMarkedGroups());

			// Adds one unmarked row per key from GetInt(51) through GetInt(13) inclusive, stepping
			// by GetInt(4). The bound and step are re-read on every pass, and a key equal to a
			// fixed one makes Add throw.
			for (int g = ResourceReader.GetInt(51); g <= ResourceReader.GetInt(13); g += ResourceReader.GetInt(4))
			{
				occupancyModeDictionary.Add(g, new int[ResourceReader.GetInt(4)]);
			}

			occupancyModeDictionary.Add(ResourceReader.GetInt(59), CreateMarkedGroups());

			for (int g = ResourceReader.GetInt(58); g <= ResourceReader.GetInt(102); g += ResourceReader.GetInt(4))
			{
				occupancyModeDictionary.Add(g, new int[ResourceReader.GetInt(4)]);
			}

			// Throws KeyNotFoundException for a mode with no row and IndexOutOfRangeException for
			// a group outside the row.
			return occupancyModeDictionary[mode][group];
		}

		private static int[] CreateMarkedGroups()
		{
			var groups = new int[ResourceReader.GetInt(4)];
			groups[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
			return groups;
		}
	}
}
