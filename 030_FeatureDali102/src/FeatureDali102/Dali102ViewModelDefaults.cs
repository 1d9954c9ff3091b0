/*
 * Supplies lookup tables that map a column index from ColumnIndexHelper to a display string from
 * StringTable, with one table per configuration kind. Each property getter builds a new dictionary
 * on every access. Callers can therefore add or remove entries without changing later reads,
 * though every lookup runs again each time. The three tables share their index-to-string pairs:
 * wherever the same GetIndex argument appears, it carries the same string id. Argument 2 is absent
 * from all of them.
 */
using System.Collections.Generic;

namespace FeatureDali102
{
    public static class Dali102ViewModelDefaults
    {
        /// <summary>
        /// The full table has 16 entries, for GetIndex arguments 0, 1 and 3 through 16.
        /// </summary>
        public static Dictionary<int, string> DefaultConfigurations
        {
            get
            {
                // The collection initializer calls Add for each pair. If GetIndex ever returned
                // the same key for two arguments, this getter would throw ArgumentException rather
                // than overwrite the first entry.
                return new Dictionary<int, string>
                {
                    { ColumnIndexHelper.GetIndex(0), StringTable.GetString(12837) },
                    { ColumnIndexHelper.GetIndex(1), StringTable.GetString(12853) },
                    { ColumnIndexHelper.GetIndex(3), StringTable.GetString(12835) },
                    { ColumnIndexHelper.GetIndex(4), StringTable.GetString(12844) },
                    { ColumnIndexHelper.GetIndex(5), StringTable.GetString(12849) },
                    { ColumnIndexHelper.GetIndex(6), StringTable.GetString(12846) },
                    { ColumnIndexHelper.GetIndex(7), StringTable.GetString(12880) },
                    { ColumnIndexHelper.GetIndex(8), StringTable.GetString(12851) },
                    { ColumnIndexHelper.GetIndex(9), StringTable.GetString(12839) },
                    { ColumnIndexHelper.GetIndex(10), StringTable.GetString(12882) },
                    { ColumnIndexHelper.GetIndex(11), StringTable.GetString(12858) },
                    { ColumnIndexHelper.GetIndex(12), StringTable.GetString(12855) },
                    { ColumnIndexHelper.GetIndex(13), StringTable.GetString(12861) },
                    { ColumnIndexHelper.GetIndex(14), StringTable.GetString(12841) },
                    { ColumnIndexHelper.GetIndex(15), StringTable.GetString(12884) },
                    { ColumnIndexHelper.GetIndex(16), StringTable.GetString(12832) }
                };
            }
        }
        /// <summary>
        /// Holds the same pairs as DefaultConfigurations without argument 0, which leaves 15
        /// entries for arguments 1 and 3 through 16.
        /// </summary>
        public static Dictionary<int, string> FadeRateConfigurations
        {
            get
            {
                return new Dictionary<int, string>
                {
                    { ColumnIndexHelper.GetIndex(1), StringTable.GetString(12853) },
                    { ColumnIndexHelper.GetIndex(3), StringTable.GetString(12835) },
                    { ColumnIndexHelper.GetIndex(4), StringTable.GetString(12844) },
                    { ColumnIndexHelper.GetIndex(5), StringTable.GetString(12849) },
                    { ColumnIndexHelper.GetIndex(6), StringTable.GetString(12846) },
                    { ColumnIndexHelper.GetIndex(7), StringTable.GetString(12880) },
                    { ColumnIndexHelper.GetIndex(8), StringTable.GetString(12851) },
                    { ColumnIndexHelper.GetIndex(9), StringTable.GetString(12839) },
                    { ColumnIndexHelper.GetIndex(10), StringTable.GetString(12882) },
                    { ColumnIndexHelper.GetIndex(11), StringTable.GetString(12858) },
                    { ColumnIndexHelper.GetIndex(12), StringTable.GetString(12855) },
                    { ColumnIndexHelper.GetIndex(13), StringTable.GetString(12861) },
                    { ColumnIndexHelper.GetIndex(14), StringTable.GetString(12841) },
                    { ColumnIndexHelper.GetIndex(15), StringTable.GetString(12884) },
                    { ColumnIndexHelper.GetIndex(16), StringTable.GetString(12832) }
                };
            }
        }

        /// <summary>
        /// The smallest table repeats the first five entries of DefaultConfigurations, for
        /// arguments 0, 1, 3, 4 and 5.
        /// </summary>
        public static Dictionary<int, string> ExtendedFadeTimeMultiplierConfigurations
        {
            get
            {
                // Like the other getters, this one returns a new instance on each read, so two
                // reads compared by reference are never equal even when their contents match.
                return new Dictionary<int, string>
                {
                    { ColumnIndexHelper.GetIndex(0), StringTable.GetString(12837) },
                    { ColumnIndexHelper.GetIndex(1), StringTable.GetString(12853) },
                    { ColumnIndexHelper.GetIndex(3), StringTable.GetString(12835) },
                    { ColumnIndexHelper.GetIndex(4), StringTable.GetString(12844) },
                    { ColumnIndexHelper.GetIndex(5), StringTable.GetString(12849) }
                };
            }
        }
    }
}
