/*
 * Gives the default occupancy mode for a mode and group on a wireless device profile. On every
 * call it builds a mode-keyed table of int arrays from ResourceReader.GetInt values and then
 * indexes it once. Five explicit modes set the slot at the entry-0 index and the other explicit
 * modes stay zero-filled, while two loops fill runs of keys with zero arrays.
 */
using System.Collections.Generic;

namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults
{
    public class ActiLumeWirelessModeDaliOemDefaults_4_1_2 : IActiLumeWirelessModeDeviceSpecificDefaults
    {
        public int GetOccupancyMode(int mode, int group)
        {
            // All keys, explicit and loop-generated, must be distinct, because Dictionary.Add
            // throws ArgumentException on a repeat.
            var occupancyModes = new Dictionary<int, int[]>();
            int[] values;

            occupancyModes.Add(ResourceReader.GetInt(4), new int[ResourceReader.GetInt(4)]);
            occupancyModes.Add(ResourceReader.GetInt(3), new int[ResourceReader.GetInt(4)]);

            values = new int[ResourceReader.GetInt(4)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            occupancyModes.Add(ResourceReader.GetInt(62), values);

            values = new int[ResourceReader.GetInt(4)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            occupancyModes.Add(ResourceReader.GetInt(21), values);

            values = new int[ResourceReader.GetInt(4)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            occupancyModes.Add(ResourceReader.GetInt(52), values);

            occupancyModes.Add(ResourceReader.GetInt(32), new int[ResourceReader.GetInt(4)]);
            occupancyModes.Add(ResourceReader.GetInt(46), new int[ResourceReader.GetInt(4)]);
            occupancyModes.Add(ResourceReader.GetInt(45), new int[ResourceReader.GetInt(4)]);
            occupancyModes.Add(ResourceReader.GetInt(18), new int[ResourceReader.GetInt(4)]);
            occupancyModes.Add(ResourceReader.GetInt(69), new int[ResourceReader.GetInt(4)]);

            values = new int[ResourceReader.GetInt(4)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            occupancyModes.Add(ResourceReader.GetInt(17), values);

            // The bound and step are read again from ResourceReader on every pass; each key from
            // the start up to and including the end gets its own zero-filled array.
            for (int i = ResourceReader.GetInt(51);
                i <= ResourceReader.GetInt(13);
                i += ResourceReader.GetInt(4))
            {
                occupancyModes.Add(i, new int[ResourceReader.GetInt(4)]);
            }

            values = new int[ResourceReader.GetInt(4)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            occupancyModes.Add(ResourceReader.GetInt(59), values);

            // This second run of keys must not overlap the first run or any explicit key, or Add
            // throws.
            for (int i = ResourceReader.GetInt(58);
                i <= ResourceReader.GetInt(102);
                i += ResourceReader.GetInt(4))
            {
                occupancyModes.Add(i, new int[ResourceReader.GetInt(4)]);
            }

            // An unknown mode throws KeyNotFoundException, and a group outside the array sized by
            // entry 4 throws IndexOutOfRangeException.
            return occupancyModes[mode][group];
        }
    }
}
