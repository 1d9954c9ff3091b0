/*
 * Maps each occupancy mode byte value to the label shown for it, matching the values of the
 * OccupancyMode parameter.
 */
using System.Collections.Generic;

namespace FeatureOccupancyDaylight
{
    public static class OccupancyDaylightViewModelDefaults
    {
        public static Dictionary<byte, string> OccupancyModes
        {
            get
            {
                // A new dictionary is built on every read, so a caller can change the result
                // without affecting other callers.
                return new Dictionary<byte, string>()
                {
                    { (byte)0,                    Strings.OccupancyModeLabelForZero },
                    { (byte)ValueProvider.dx(0), Strings.OccupancyModeLabelForOne  },
                    { (byte)ValueProvider.dx(1), Strings.OccupancyModeLabelForTwo  },
                };
            }
        }
    }
}
