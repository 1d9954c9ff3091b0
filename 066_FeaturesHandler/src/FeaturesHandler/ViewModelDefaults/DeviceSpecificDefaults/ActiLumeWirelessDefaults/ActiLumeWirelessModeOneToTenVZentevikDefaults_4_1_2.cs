/*
 * Looks up one occupancy-mode default for a mode and a group. The whole table is rebuilt from
 * ResourceReader values on each call and then indexed once, so the type keeps no state between
 * calls.
 */
using System.Collections.Generic;

namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWirelessDefaults
{
    public class ActiLumeWirelessModeOneToTenVZentevikDefaults_4_1_2 : IActiLumeWirelessModeDeviceSpecificDefaults
    {
        /// <summary>
        /// Throws KeyNotFoundException when mode is not a table key, and IndexOutOfRangeException
        /// when group falls outside that key's array.
        /// </summary>
        public int GetOccupancyMode(int mode, int group)
        {
            // Every resolved key must be distinct, because Dictionary.Add throws ArgumentException
            // on a duplicate and the lookup is then never reached.
            Dictionary<int, int[]> occupancyModes = new Dictionary<int, int[]>();
            int[] modeValues;

            occupancyModes.Add(ResourceReader.GetInt(4), new int[ResourceReader.GetInt(4)]);
            occupancyModes.Add(ResourceReader.GetInt(3), new int[ResourceReader.GetInt(4)]);

            // Most entries are arrays of zeros; this pattern, repeated for four keys, sets the one
            // slot at the resolved index to a resolved value.
            modeValues = new int[ResourceReader.GetInt(4)];
            modeValues[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            occupancyModes.Add(ResourceReader.GetInt(62), modeValues);

            modeValues = new int[ResourceReader.GetInt(4)];
            modeValues[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            occupancyModes.Add(ResourceReader.GetInt(21), modeValues);

            occupancyModes.Add(ResourceReader.GetInt(52), new int[ResourceReader.GetInt(4)]);
            occupancyModes.Add(ResourceReader.GetInt(32), new int[ResourceReader.GetInt(4)]);
            occupancyModes.Add(ResourceReader.GetInt(46), new int[ResourceReader.GetInt(4)]);
            occupancyModes.Add(ResourceReader.GetInt(45), new int[ResourceReader.GetInt(4)]);
            occupancyModes.Add(ResourceReader.GetInt(18), new int[ResourceReader.GetInt(4)]);
            occupancyModes.Add(ResourceReader.GetInt(69), new int[ResourceReader.GetInt(4)]);

            modeValues = new int[ResourceReader.GetInt(4)];
            modeValues[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            occupancyModes.Add(ResourceReader.GetInt(17), modeValues);

            // Adds a run of keys from one resolved bound to another, both ends included, each with
            // a zero array; the second loop does the same for another range.
            for (int key = ResourceReader.GetInt(51); key <= ResourceReader.GetInt(13); key += ResourceReader.GetInt(4))
            {
                occupancyModes.Add(key, new int[ResourceReader.GetInt(4)]);
            }

            modeValues = new int[ResourceReader.GetInt(4)];
            modeValues[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            occupancyModes.Add(ResourceReader.GetInt(59), modeValues);

            for (int key = ResourceReader.GetInt(58); key <= ResourceReader.GetInt(102); key += ResourceReader.GetInt(4))
            {
                occupancyModes.Add(key, new int[ResourceReader.GetInt(4)]);
            }

            return occupancyModes[mode][group];
        }
    }
}
