/*
 * Answers GetOccupancyMode by building a table from mode keys to rows of per-group values, then
 * indexing it by mode and group. Every key and row size is read through ResourceReader.GetInt.
 * Rows are zeroed arrays of GetInt(4) length, and rows from CreateMarkedGroups also hold GetInt(4)
 * at index GetInt(0).
 */
namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWirelessDefaults
{
	using System.Collections.Generic;

	public class ActiLumeWirelessModeDaliZentevikDefaults_4_1_13 : IActiLumeWirelessModeDeviceSpecificDefaults
	{
		public int GetOccupancyMode(int mode, int group)
		{
			// The table is rebuilt on each call, and Add throws ArgumentException if any two keys,
			// loop keys included, come out equal.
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

			for (int g = ResourceReader.GetInt(51); g <= ResourceReader.GetInt(13); g += ResourceReader.GetInt(4))
			{
				occupancyModeDictionary.Add(g, new int[ResourceReader.GetInt(4)]);
			}

			occupancyModeDictionary.Add(ResourceReader.GetInt(59), CreateMarkedGroups());

			for (int g = ResourceReader.GetInt(58); g <= ResourceReader.GetInt(102); g += ResourceReader.GetInt(4))
			{
				occupancyModeDictionary.Add(g, new int[ResourceReader.GetInt(4)]);
			}

			// A mode with no row throws KeyNotFoundException, and a group outside the row throws
			// IndexOutOfRangeException. Example: on a marked row, group GetInt(0) returns
			// GetInt(4), and any other valid group returns 0.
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
