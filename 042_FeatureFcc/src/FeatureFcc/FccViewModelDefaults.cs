/*
 * Supplies lookup tables that map FCC test ids and ZigBee channel numbers to localized display
 * text.
 */
using System.Collections.Generic;

namespace FeatureFcc
{
    public static class FccViewModelDefaults
    {

        /// <summary>
        /// Ids 1 and 2 have no entry, and a new dictionary is built on every read.
        /// </summary>
        public static Dictionary<int, string> FccTestIds => new Dictionary<int, string>
        {
            { 0, Strings.TestIdZeroLabel },
            { 3, Strings.TestIdThreeLabel },
            { 4, Strings.TestIdFourLabel },
            { 5, Strings.TestIdFiveLabel }
        };

        public static Dictionary<int, string> FccZigbeeChannels
        {

            get
            {
                Dictionary<int, string> result = new Dictionary<int, string>();
                // Yields keys 6 and 7, each with its text formatted from the channel number.
                for (int i = 6; i <= 7; i += 1)
                {
                    result.Add(i, string.Format(Strings.ZigBeeChannelTextFormat, i));

                }
                return result;
            }
        }
    }
}
