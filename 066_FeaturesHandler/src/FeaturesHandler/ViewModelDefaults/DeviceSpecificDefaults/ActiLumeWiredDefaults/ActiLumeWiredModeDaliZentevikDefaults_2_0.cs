/*
 * Supplies default settings for each mode of a wired lighting device: timers, levels, setpoints,
 * and per-group flags and offsets, all chosen from an integer mode. Every mode key, array size,
 * slot index and returned value is fetched from ResourceReader.GetInt by index, so the behaviour
 * depends entirely on that table. The scalar getters use ordered equality or range tests on the
 * mode and fall back to a default. The array-based getters rebuild a Dictionary keyed by mode on
 * every call, then index it by mode and, where given, by group. No state is kept between calls, so
 * the methods may be called in any order.
 */
namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWiredDefaults
{
    /// <summary>
    /// The class has no fields. GetRetentionTime is its only virtual member, so a subclass can
    /// replace that one lookup while every other getter stays fixed.
    /// </summary>
    public class ActiLumeWiredModeDaliZentevikDefaults_2_0 : IActiLumeWiredModeDeviceSpecificDefaults
    {
        /// <summary>
        /// Picks the hold time in three tiers. Modes matching GetInt(92) or GetInt(106) get
        /// GetInt(3), and those matching GetInt(107) or GetInt(99) get GetInt(62). Every other
        /// mode, including unknown ones, gets GetInt(79). Example: a mode equal to GetInt(107)
        /// fails the first test and returns GetInt(62).
        /// </summary>
        public int GetHoldTimer(int mode)
        {
            if (mode == ResourceReader.GetInt(92) || mode == ResourceReader.GetInt(106))
            {
                return ResourceReader.GetInt(3);
            }
            else
            {
                if (mode == ResourceReader.GetInt(107) || mode == ResourceReader.GetInt(99))
                {
                    return ResourceReader.GetInt(62);
                }
                else
                {
                    return ResourceReader.GetInt(79);
                }
            }
        }

        /// <summary>
        /// Ignores mode. Every mode gets GetInt(3), the same value GetHoldTimer returns for its
        /// first pair of modes.
        /// </summary>
        public int GetGraceTimer(int mode)
        {
            return ResourceReader.GetInt(3);
        }

        /// <summary>
        /// Returns GetInt(4) for three listed modes and for any mode inside the inclusive span from
        /// GetInt(92) to GetInt(99). All other modes get GetInt(0).
        /// </summary>
        public int GetLightStatus(int mode)
        {
            int lightStatus;
            if (mode == ResourceReader.GetInt(32) || mode == ResourceReader.GetInt(46) || mode == ResourceReader.GetInt(69))
            {
                lightStatus = ResourceReader.GetInt(4);
            }
            else if (mode >= ResourceReader.GetInt(92) && mode <= ResourceReader.GetInt(99))
            {
                // Reached for any mode between the two bounds, not only for GetInt(92) and
                // GetInt(99) themselves. If the lower bound exceeds the upper one, this branch is
                // never taken.
                lightStatus = ResourceReader.GetInt(4);
            }
            else
            {
                // Any other mode, including one that no table below contains, falls to GetInt(0)
                // rather than throwing.
                lightStatus = ResourceReader.GetInt(0);
            }

            return lightStatus;
        }

        /// <summary>
        /// Uses the same inclusive span as GetLightStatus but swaps the two values: modes inside
        /// GetInt(92)..GetInt(99) return GetInt(0), all others GetInt(4). The nested ifs act as one
        /// combined test. Example: with a non-empty span, a mode equal to GetInt(99) passes both
        /// bounds and gets GetInt(0), while GetLightStatus gives it GetInt(4).
        /// </summary>
        public virtual int GetRetentionTime(int mode)
        {
            if (mode >= ResourceReader.GetInt(92))
            {
                if (mode <= ResourceReader.GetInt(99))
                {
                    return ResourceReader.GetInt(0);
                }
            }
            // Reached both when the mode is below the lower bound and when it is above the upper
            // bound.
            return ResourceReader.GetInt(4);
        }

        /// <summary>
        /// Checks three groups in order and returns on the first match. If a value appeared in more
        /// than one list, the earlier group would win. Unmatched modes get GetInt(69).
        /// </summary>
        public int GetBackgroundLevel(int mode)
        {
            if (mode == ResourceReader.GetInt(3) || mode == ResourceReader.GetInt(52) || mode == ResourceReader.GetInt(32)
                || mode == ResourceReader.GetInt(18) || mode == ResourceReader.GetInt(51))
            {
                return ResourceReader.GetInt(7);
            }

            // These pairs are the same as GetHoldTimer's tiers. GetInt(92)/GetInt(106) give
            // GetInt(26) here, and GetInt(107)/GetInt(99) below give GetInt(10).
            if (mode == ResourceReader.GetInt(92) || mode == ResourceReader.GetInt(106))
            {
                return ResourceReader.GetInt(26);
            }

            if (mode == ResourceReader.GetInt(107) || mode == ResourceReader.GetInt(99))
            {
                return ResourceReader.GetInt(10);
            }

            return ResourceReader.GetInt(69);
        }

        /// <summary>
        /// Independent of mode. The result is true exactly when GetInt(4) is non-zero, the same
        /// test used to fill the flag arrays further down.
        /// </summary>
        public bool GetGraceFading(int mode)
        {
            return ResourceReader.GetInt(4) != 0;
        }

        /// <summary>
        /// Ignores mode and returns GetInt(0) for every mode.
        /// </summary>
        public int GetDwellTime(int mode)
        {
            return ResourceReader.GetInt(0);
        }

        /// <summary>
        /// Ordered lookup: GetInt(52) alone gets GetInt(61), a six-mode list gets GetInt(92), a
        /// four-mode list gets GetInt(96), and everything else gets GetInt(105). Example: a mode
        /// equal to GetInt(18), if it differs from every earlier key, misses the first two tests
        /// and returns GetInt(96).
        /// </summary>
        public int GetCalibratedSetpoint(int mode)
        {
            if (mode == ResourceReader.GetInt(52))
            {
                return ResourceReader.GetInt(61);
            }

            if (mode == ResourceReader.GetInt(32) || mode == ResourceReader.GetInt(45) || mode == ResourceReader.GetInt(69)
                || mode == ResourceReader.GetInt(17) || mode == ResourceReader.GetInt(92) || mode == ResourceReader.GetInt(106))
            {
                return ResourceReader.GetInt(92);
            }

            if (mode == ResourceReader.GetInt(46) || mode == ResourceReader.GetInt(18) || mode == ResourceReader.GetInt(107)
                || mode == ResourceReader.GetInt(99))
            {
                return ResourceReader.GetInt(96);
            }

            return ResourceReader.GetInt(105);
        }

        /// <summary>
        /// Builds a fresh table of int arrays of length GetInt(3), one per mode, and returns the
        /// row for mode. Slots that are not written stay 0 because new int arrays are zero-filled.
        /// Since the table is rebuilt on each call, the caller gets its own array and can change it
        /// without affecting later calls. A mode with no row makes the final indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public int[] GetGroupBasedLinkingValues(int mode)
        {
            System.Collections.Generic.Dictionary<int, int[]> dictionary = new System.Collections.Generic.Dictionary<int, int[]>();
            int[] values;

            // Every Add needs a distinct key, because Dictionary.Add throws ArgumentException on a
            // duplicate. The explicit keys and the generated range below therefore must not
            // collide.
            dictionary.Add(ResourceReader.GetInt(4), new int[ResourceReader.GetInt(3)]);

            values = new int[ResourceReader.GetInt(3)];
            // These writes need GetInt(0) and GetInt(4) to be valid indices below GetInt(3);
            // otherwise the assignment throws IndexOutOfRangeException.
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4);
            dictionary.Add(ResourceReader.GetInt(3), values);

            dictionary.Add(ResourceReader.GetInt(62), new int[ResourceReader.GetInt(3)]);
            dictionary.Add(ResourceReader.GetInt(21), new int[ResourceReader.GetInt(3)]);

            // A new array is allocated before each filled row. Reusing the previous one would make
            // two keys share one array, so a later write would change both rows.
            values = new int[ResourceReader.GetInt(3)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4);
            dictionary.Add(ResourceReader.GetInt(52), values);

            values = new int[ResourceReader.GetInt(3)];
            // This row sets only slot GetInt(4). The other filled rows set both GetInt(0) and
            // GetInt(4).
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4);
            dictionary.Add(ResourceReader.GetInt(32), values);

            dictionary.Add(ResourceReader.GetInt(46), new int[ResourceReader.GetInt(3)]);
            dictionary.Add(ResourceReader.GetInt(45), new int[ResourceReader.GetInt(3)]);

            values = new int[ResourceReader.GetInt(3)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4);
            dictionary.Add(ResourceReader.GetInt(18), values);

            values = new int[ResourceReader.GetInt(3)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4);
            dictionary.Add(ResourceReader.GetInt(69), values);

            dictionary.Add(ResourceReader.GetInt(17), new int[ResourceReader.GetInt(3)]);

            values = new int[ResourceReader.GetInt(3)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4);
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4);
            dictionary.Add(ResourceReader.GetInt(51), values);

            dictionary.Add(ResourceReader.GetInt(75), new int[ResourceReader.GetInt(3)]);
            dictionary.Add(ResourceReader.GetInt(47), new int[ResourceReader.GetInt(3)]);
            dictionary.Add(ResourceReader.GetInt(79), new int[ResourceReader.GetInt(3)]);
            dictionary.Add(ResourceReader.GetInt(60), new int[ResourceReader.GetInt(3)]);

            // Adds an all-zero row for each key from GetInt(14) up to and including GetInt(102),
            // stepping by GetInt(4).
            for (int n = ResourceReader.GetInt(14); n <= ResourceReader.GetInt(102); n += ResourceReader.GetInt(4))
            {
                dictionary.Add(n, new int[ResourceReader.GetInt(3)]);
            }

            return dictionary[mode];
        }

        /// <summary>
        /// Uses the same rebuild-per-call pattern, but each row is a bool array of length
        /// GetInt(52) indexed by group, and the result is a single flag. Unwritten slots stay
        /// false; a written slot is true when GetInt(4) is non-zero. An unknown mode throws
        /// KeyNotFoundException, and a group outside 0..GetInt(52)-1 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public bool GetDaylightOverride(int mode, int group)
        {
            var daylightOverride = new System.Collections.Generic.Dictionary<int, bool[]>();
            bool[] values;

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightOverride.Add(ResourceReader.GetInt(4), values);

            daylightOverride.Add(ResourceReader.GetInt(3), new bool[ResourceReader.GetInt(52)]);
            daylightOverride.Add(ResourceReader.GetInt(62), new bool[ResourceReader.GetInt(52)]);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightOverride.Add(ResourceReader.GetInt(21), values);

            daylightOverride.Add(ResourceReader.GetInt(52), new bool[ResourceReader.GetInt(52)]);

            values = new bool[ResourceReader.GetInt(52)];
            // Mode GetInt(32) sets slot GetInt(4) only, leaving slot GetInt(0) false.
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4) != 0;
            daylightOverride.Add(ResourceReader.GetInt(32), values);

            daylightOverride.Add(ResourceReader.GetInt(46), new bool[ResourceReader.GetInt(52)]);
            daylightOverride.Add(ResourceReader.GetInt(45), new bool[ResourceReader.GetInt(52)]);
            daylightOverride.Add(ResourceReader.GetInt(18), new bool[ResourceReader.GetInt(52)]);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4) != 0;
            daylightOverride.Add(ResourceReader.GetInt(69), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightOverride.Add(ResourceReader.GetInt(17), values);

            daylightOverride.Add(ResourceReader.GetInt(51), new bool[ResourceReader.GetInt(52)]);
            daylightOverride.Add(ResourceReader.GetInt(75), new bool[ResourceReader.GetInt(52)]);
            daylightOverride.Add(ResourceReader.GetInt(47), new bool[ResourceReader.GetInt(52)]);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightOverride.Add(ResourceReader.GetInt(79), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightOverride.Add(ResourceReader.GetInt(60), values);

            // Generated keys come in two inclusive spans: GetInt(14)..GetInt(37) here, and
            // GetInt(108)..GetInt(102) after the four explicit rows. Neither span may contain an
            // explicit key.
            for (int i = ResourceReader.GetInt(14); i <= ResourceReader.GetInt(37); i += ResourceReader.GetInt(4))
            {
                daylightOverride.Add(i, new bool[ResourceReader.GetInt(52)]);
            }

            // The four modes from GetHoldTimer's pairs get rows here. GetInt(92) and GetInt(107)
            // are all false, while GetInt(106) and GetInt(99) set slots GetInt(0) and GetInt(4).
            daylightOverride.Add(ResourceReader.GetInt(92), new bool[ResourceReader.GetInt(52)]);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4) != 0;
            daylightOverride.Add(ResourceReader.GetInt(106), values);

            daylightOverride.Add(ResourceReader.GetInt(107), new bool[ResourceReader.GetInt(52)]);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4) != 0;
            daylightOverride.Add(ResourceReader.GetInt(99), values);

            for (int count = ResourceReader.GetInt(108); count <= ResourceReader.GetInt(102); count += ResourceReader.GetInt(4))
            {
                daylightOverride.Add(count, new bool[ResourceReader.GetInt(52)]);
            }

            // Two lookups: first by mode, then by group within that row.
            return daylightOverride[mode][group];
        }

        /// <summary>
        /// Same key set and structure as GetDaylightOverride, built separately on each call, but
        /// here most explicit rows set slot GetInt(0). Example: mode GetInt(69) sets both slots in
        /// GetDaylightOverride but only slot GetInt(0) here, so for group GetInt(4) the two methods
        /// can disagree.
        /// </summary>
        public bool GetDaylightSwitching(int mode, int group)
        {
            var daylightSwitching = new System.Collections.Generic.Dictionary<int, bool[]>();
            bool[] values;

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(4), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(3), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4) != 0;
            // Slot GetInt(4) is set only for GetInt(62), GetInt(32), GetInt(106) and GetInt(99).
            // The remaining explicit rows from GetInt(4) through GetInt(60) set slot GetInt(0)
            // alone.
            daylightSwitching.Add(ResourceReader.GetInt(62), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(21), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(52), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(32), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(46), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(45), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(18), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(69), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(17), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(51), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(75), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(47), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(79), values);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(60), values);

            for (int i = ResourceReader.GetInt(14); i <= ResourceReader.GetInt(37); i += ResourceReader.GetInt(4))
            {
                daylightSwitching.Add(i, new bool[ResourceReader.GetInt(52)]);
            }

            // GetInt(92) and GetInt(107) get all-false rows, matching the generated rows.
            daylightSwitching.Add(ResourceReader.GetInt(92), new bool[ResourceReader.GetInt(52)]);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(106), values);

            daylightSwitching.Add(ResourceReader.GetInt(107), new bool[ResourceReader.GetInt(52)]);

            values = new bool[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(0)] = ResourceReader.GetInt(4) != 0;
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(4) != 0;
            daylightSwitching.Add(ResourceReader.GetInt(99), values);

            for (int count = ResourceReader.GetInt(108); count <= ResourceReader.GetInt(102); count += ResourceReader.GetInt(4))
            {
                daylightSwitching.Add(count, new bool[ResourceReader.GetInt(52)]);
            }

            return daylightSwitching[mode][group];
        }

        /// <summary>
        /// Rebuilds a table of int arrays of length GetInt(52) on each call and returns the entry
        /// for mode and group. Every explicit row puts GetInt(21) in slot GetInt(4). Slot GetInt(3)
        /// varies: it holds GetInt(32), GetInt(3) or GetInt(46), or stays 0. Example: mode
        /// GetInt(18) with group GetInt(3) yields GetInt(3), while mode GetInt(62) with the same
        /// group yields 0.
        /// </summary>
        public int GetDaylightRegulationOffset(int mode, int group)
        {
            var daylightRegulationOffset = new System.Collections.Generic.Dictionary<int, int[]>();
            int[] values;

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(32);
            daylightRegulationOffset.Add(ResourceReader.GetInt(4), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(3);
            daylightRegulationOffset.Add(ResourceReader.GetInt(3), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            // No slot GetInt(3) value is written here, so it reads as 0. Rows GetInt(32) and
            // GetInt(46) follow the same pattern.
            daylightRegulationOffset.Add(ResourceReader.GetInt(62), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            // GetInt(21) and GetInt(52) are the only modes whose slot GetInt(3) holds GetInt(46).
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(46);
            daylightRegulationOffset.Add(ResourceReader.GetInt(21), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(46);
            daylightRegulationOffset.Add(ResourceReader.GetInt(52), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            daylightRegulationOffset.Add(ResourceReader.GetInt(32), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            daylightRegulationOffset.Add(ResourceReader.GetInt(46), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(32);
            daylightRegulationOffset.Add(ResourceReader.GetInt(45), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(3);
            daylightRegulationOffset.Add(ResourceReader.GetInt(18), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(3);
            daylightRegulationOffset.Add(ResourceReader.GetInt(69), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(32);
            daylightRegulationOffset.Add(ResourceReader.GetInt(17), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(3);
            daylightRegulationOffset.Add(ResourceReader.GetInt(51), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(32);
            daylightRegulationOffset.Add(ResourceReader.GetInt(75), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(32);
            daylightRegulationOffset.Add(ResourceReader.GetInt(47), values);

            values = new int[ResourceReader.GetInt(52)];
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(32);
            daylightRegulationOffset.Add(ResourceReader.GetInt(79), values);

            values = new int[ResourceReader.GetInt(52)];
            // Like the other explicit rows, this one sets the first written slot as well.
            values[ResourceReader.GetInt(4)] = ResourceReader.GetInt(21);
            values[ResourceReader.GetInt(3)] = ResourceReader.GetInt(32);
            daylightRegulationOffset.Add(ResourceReader.GetInt(60), values);

            // Unlike the two daylight flag tables, this one has no explicit rows for GetInt(92),
            // GetInt(106), GetInt(107) or GetInt(99). A single inclusive span,
            // GetInt(14)..GetInt(102), supplies all-zero rows, the same span as in
            // GetGroupBasedLinkingValues.
            for (int count = ResourceReader.GetInt(14); count <= ResourceReader.GetInt(102); count += ResourceReader.GetInt(4))
            {
                daylightRegulationOffset.Add(count, new int[ResourceReader.GetInt(52)]);
            }

            // An unknown mode or an out-of-range group throws rather than defaulting, unlike the
            // scalar getters above, which fall back to a default value.
            return daylightRegulationOffset[mode][group];
        }
    }
}
