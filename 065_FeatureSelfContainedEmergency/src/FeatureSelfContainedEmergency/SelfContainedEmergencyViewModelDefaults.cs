/*
 * Supplies lookup tables that map byte codes to localized display strings for region, self-test
 * mode, battery type and battery capacity per battery type. Each getter builds a new dictionary on
 * every call, so a caller can change its result without affecting other callers.
 * GetBatteryCapacityOptions picks one of the three capacity tables by battery type.
 * GetBatteryCapacity falls back to the CodeTable.ct(1) key, which all three capacity tables map to
 * the same string.
 */
using System.Collections.Generic;

namespace FeatureSelfContainedEmergency
{
    public static partial class SelfContainedEmergencyViewModelDefaults
    {
        public static Dictionary<byte, string> RegionDefaults
        {
            get
            {
                return new Dictionary<byte, string>() { { (byte)CodeTable.ct(1), Strings.ResourceText14 }, { (byte)CodeTable.ct(2), Strings.ResourceText01 } };
            }
        }
        public static Dictionary<byte, string> SelfTestModeDefaults
        {
            get
            {
                return new Dictionary<byte, string>() { { (byte)CodeTable.ct(1), Strings.ResourceText20 }, { (byte)CodeTable.ct(2), Strings.ResourceText21 } };
            }
        }
        public static Dictionary<byte, string> BatteryTypeDefaults
        {
            get
            {
                return new Dictionary<byte, string>()
                {
                    { (byte)CodeTable.ct(1), Strings.ResourceText12},
                    { (byte)CodeTable.ct(2), Strings.ResourceText13},
                    { (byte)CodeTable.ct(3), Strings.ResourceText11},
                };
            }
        }

        /// <summary>
        /// The capacity tables hold different sets of codes per battery type. A code that is valid
        /// for one type may be missing from another, and GetBatteryCapacity then resolves it to the
        /// shared fallback entry.
        /// </summary>
        public static Dictionary<byte, string> BatteryCapacityForNimhDefaults
        {
            get
            {
                return new Dictionary<byte, string>()
                {
                    { (byte)CodeTable.ct(1), Strings.ResourceText02 },
                    { (byte)CodeTable.ct(4), Strings.ResourceText06 },
                    { (byte)CodeTable.ct(5), Strings.ResourceText07 },
                    { (byte)CodeTable.ct(6), Strings.ResourceText08 },
                };
            }
        }

        public static Dictionary<byte, string> BatteryCapacityForNmcDefaults
        {
            get
            {
                return new Dictionary<byte, string>()
                {
                    { (byte)CodeTable.ct(1), Strings.ResourceText02 },
                    { (byte)CodeTable.ct(3), Strings.ResourceText09 },
                    { (byte)CodeTable.ct(4), Strings.ResourceText10 },
                };
            }
        }

        public static Dictionary<byte, string> BatteryCapacityForLfpDefaults
        {
            get
            {
                return new Dictionary<byte, string>()
                {
                    { (byte)CodeTable.ct(1), Strings.ResourceText02 },
                    { (byte)CodeTable.ct(2), Strings.ResourceText03 },
                    { (byte)CodeTable.ct(3), Strings.ResourceText04 },
                    { (byte)CodeTable.ct(4), Strings.ResourceText05 },
                };
            }
        }
    }
}
