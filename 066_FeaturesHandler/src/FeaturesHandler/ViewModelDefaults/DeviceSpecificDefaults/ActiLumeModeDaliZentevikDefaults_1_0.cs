/*
 * Supplies per-mode default settings for a light-control device profile. It has fixed timer and
 * fading values, plus per-mode tables for group linking and three daylight settings, looked up by
 * mode and group. Every number, including dictionary keys, array sizes, slot indices and stored
 * values, is read through ResourceReader.GetInt, so the tables hold no literals of their own. Each
 * table method builds a new Dictionary from scratch on every call, fills it with one array per
 * mode and returns a single lookup from it. Nothing is cached or shared between calls or between
 * methods, and array slots that are not set keep the default 0 or false of a new array.
 */
using System.Collections.Generic;

namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults
{
    /// <summary>
    /// The class has no fields, so every result depends only on the arguments and on what
    /// ResourceReader returns, and any instance behaves the same as any other.
    /// </summary>
    public class ActiLumeModeDaliZentevikDefaults_1_0 : IActiLumeModeDeviceSpecificDefaults
    {
        /// <summary>
        /// The result comes from one resource entry and is the same for every mode passed in; that
        /// same entry also serves as a mode key in the tables below.
        /// </summary>
        public int GetHoldTimer(int mode) {
            return ResourceReader.GetInt(62);
        }

        public int GetGraceTimer(int mode)
        {
            return ResourceReader.GetInt(3);
        }

        public int GetRetentionTime(int mode)
        {
            // This reads the same resource entry as GetGraceFading, so changing that entry changes
            // both defaults together.
            return ResourceReader.GetInt(4);
        }

        public bool GetGraceFading(int mode)
        {
            // The integer entry is turned into a flag: any nonzero value gives true, zero gives
            // false.
            return ResourceReader.GetInt(4) != 0;
        }

        /// <summary>
        /// This returns the whole array for a mode rather than one slot; a caller that changes it
        /// cannot affect later calls, because every call allocates fresh arrays.
        /// </summary>
        public int[] GetGroupBasedLinkingValues(int mode)
        {
            // There are sixteen keys, and they must stay distinct: Dictionary.Add throws
            // ArgumentException if two key entries resolve to the same integer, so any resource
            // change must keep them unique.
            var groupBasedLinkingValues = new Dictionary<int, int[]>();
            int[] values;

            // A newly allocated int array is zero-filled, so a mode added this way gets zero in
            // every slot.
            groupBasedLinkingValues.Add(ResourceReader.GetInt(4), new int[ResourceReader.GetInt(3)]);

            // Pointing values at a new array after each Add is needed because the dictionary
            // stores the reference; writing into the previous array would silently change the mode
            // already added.
            values = new int[ResourceReader.GetInt(3)];
            // Both slot indices must be below the length read from entry 3, or
            // IndexOutOfRangeException is thrown while the table is being built, before any lookup
            // happens.
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4);
            groupBasedLinkingValues.Add(ResourceReader.GetInt(3), values);

            groupBasedLinkingValues.Add(ResourceReader.GetInt(62), new int[ResourceReader.GetInt(3)]);
            groupBasedLinkingValues.Add(ResourceReader.GetInt(21), new int[ResourceReader.GetInt(3)]);

            values = new int[ResourceReader.GetInt(3)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4);
            groupBasedLinkingValues.Add(ResourceReader.GetInt(52), values);

            // Unlike the neighbouring arrays, only the slot at the entry-4 index is set here, and
            // the slot at the entry-0 index keeps its zero.
            values = new int[ResourceReader.GetInt(3)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4);
            groupBasedLinkingValues.Add(ResourceReader.GetInt(32), values);

            groupBasedLinkingValues.Add(ResourceReader.GetInt(46), new int[ResourceReader.GetInt(3)]);
            groupBasedLinkingValues.Add(ResourceReader.GetInt(45), new int[ResourceReader.GetInt(3)]);

            values = new int[ResourceReader.GetInt(3)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4);
            groupBasedLinkingValues.Add(ResourceReader.GetInt(18), values);

            values = new int[ResourceReader.GetInt(3)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4);
            groupBasedLinkingValues.Add(ResourceReader.GetInt(69), values);

            groupBasedLinkingValues.Add(ResourceReader.GetInt(17), new int[ResourceReader.GetInt(3)]);

            values = new int[ResourceReader.GetInt(3)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4);
            groupBasedLinkingValues.Add(ResourceReader.GetInt(51), values);

            groupBasedLinkingValues.Add(ResourceReader.GetInt(75), new int[ResourceReader.GetInt(3)]);
            groupBasedLinkingValues.Add(ResourceReader.GetInt(47), new int[ResourceReader.GetInt(3)]);
            groupBasedLinkingValues.Add(ResourceReader.GetInt(79), new int[ResourceReader.GetInt(3)]);
            groupBasedLinkingValues.Add(ResourceReader.GetInt(60), new int[ResourceReader.GetInt(3)]);

            // If mode is not one of the sixteen keys, this throws KeyNotFoundException; there is
            // no fallback value.
            return groupBasedLinkingValues[mode];
        }

        /// <summary>
        /// The method selects the mode's boolean array and then the slot for group. Group must be
        /// non-negative and below the length from entry 52, or IndexOutOfRangeException is raised.
        /// </summary>
        public bool GetDaylightOverride(int mode, int group)
        {
            // This table uses the same sixteen mode keys, in the same order, as the linking table,
            // so a key entry that resolves to a duplicate breaks both getters.
            var daylightOverrideDefaultValues = new Dictionary<int, bool[]>();
            bool[] values;

            values = new bool[ResourceReader.GetInt(52)];
            // The stored flag is true only when entry 4 is nonzero; slots that are not assigned
            // stay false.
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(4), values);

            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(3), new bool[ResourceReader.GetInt(52)]);
            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(62), new bool[ResourceReader.GetInt(52)]);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(21), values);

            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(52), new bool[ResourceReader.GetInt(52)]);

            values = new bool[ResourceReader.GetInt(52)];
            // For this mode only the slot at the entry-4 index is set, which leaves the slot at
            // the entry-0 index false.
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4) != 0;
            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(32), values);

            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(46), new bool[ResourceReader.GetInt(52)]);
            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(45), new bool[ResourceReader.GetInt(52)]);
            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(18), new bool[ResourceReader.GetInt(52)]);

            // In this table, this mode is the only one that sets both slots.
            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4) != 0;
            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(69), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(17), values);

            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(51), new bool[ResourceReader.GetInt(52)]);
            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(75), new bool[ResourceReader.GetInt(52)]);
            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(47), new bool[ResourceReader.GetInt(52)]);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(79), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightOverrideDefaultValues.Add(ResourceReader.GetInt(60), values);

            // There are two lookups in a row: a missing mode throws KeyNotFoundException before
            // the group index is ever checked.
            return daylightOverrideDefaultValues[mode][group];
        }

        /// <summary>
        /// This has the same key set and lookup path as GetDaylightOverride, so the same exceptions
        /// apply for a bad mode or group.
        /// </summary>
        public bool GetDaylightSwitching(int mode, int group)
        {
            var daylightSwitchingDefaultValues = new Dictionary<int, bool[]>();
            bool[] values;

            // Every mode here sets the slot at the entry-0 index, and the modes keyed by entries
            // 62 and 32 also set the slot at the entry-4 index.
            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(4), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(3), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(62), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(21), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(52), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(32), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(46), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(45), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(18), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(69), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(17), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(51), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(75), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(47), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(79), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitchingDefaultValues.Add(ResourceReader.GetInt(60), values);

            return daylightSwitchingDefaultValues[mode][group];
        }

        /// <summary>
        /// This returns an integer from the mode's array at the group position. Unlike the boolean
        /// tables, slots are written at the entry-4 and entry-3 indices, and any slot not named by
        /// those two indices stays zero.
        /// </summary>
        public int GetDaylightRegulationOffset(int mode, int group)
        {
            var daylightRegulationOffsetDefaultValues = new Dictionary<int, int[]>();
            int[] values;

            // Every mode sets the entry-4 slot to entry 21. The modes differ only in whether the
            // entry-3 slot is set, and to which of entries 32, 3 or 46.
            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(32);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(4), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(3);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(3), values);

            // No second slot is written for this mode, so its entry-3 slot reads as zero; the
            // modes keyed by entries 32 and 46 follow the same pattern.
            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(62), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(46);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(21), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(46);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(52), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(32), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(46), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(32);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(45), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(3);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(18), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(3);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(69), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(32);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(17), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(3);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(51), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(32);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(75), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(32);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(47), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(32);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(79), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(32);
            daylightRegulationOffsetDefaultValues.Add(ResourceReader.GetInt(60), values);

            // Both the mode key and the group index must be valid; a bad one surfaces as
            // KeyNotFoundException or IndexOutOfRangeException rather than as a default value.
            return daylightRegulationOffsetDefaultValues[mode][group];
        }
    }
}
