/*
 * Converts between integer arc power values and light levels through one fixed 30-entry table, and
 * maps fade indexes to seconds. ArcPowerToLightLevel reads the table directly, while
 * LightLevelToArcPower searches it for the nearest light level.
 */
using System;
using System.Collections.Generic;

namespace Utility
{
    public static class Dali
    {
        //! [Fade timing]
        public static double FadeIndexToSecond(int index)
        {
            // Indexes 0 to 15 map to the listed seconds, so 3 gives 1.4. Any other value,
            // including a negative one, falls to default and gives 0.5.
            switch (index)
            {
                default:
                case 0: return 0.5;
                case 1: return 0.7;
                case 2: return 1.0;
                case 3: return 1.4;
                case 4: return 2.0;
                case 5: return 2.8;
                case 6: return 4.0;
                case 7: return 5.7;
                case 8: return 8.0;
                case 9: return 11.3;
                case 10: return 16.0;
                case 11: return 22.6;
                case 12: return 32.0;
                case 13: return 45.3;
                case 14: return 64.0;
                case 15: return 90.5;
            }
        }
        //! [Fade timing]

        //! [ArcPowerToLightLevel]
        public static int ArcPowerToLightLevel(int arcPower)
        {
            // Clamping to 1..30 keeps every lookup inside the table's keys, so 0 reads key 1 and
            // 99 reads key 30.
            arcPower = Math.Max(arcPower, 1);
            arcPower = Math.Min(arcPower, 30);

            if(_arcPowerToLightLevelDict.ContainsKey(arcPower) == false)
                throw new ArgumentException("This should not happen if the dictionary is set up correctly");

            // Math.Round uses banker's rounding by default, so key 12 (2.5) gives 2 and keys 1 to
            // 4 all give 0.
            return (int)Math.Round(_arcPowerToLightLevelDict[arcPower]);
        }
        //! [ArcPowerToLightLevel]

        //! [LightLevelToArcPower]
        public static int LightLevelToArcPower(int lightLevel)
        {
            lightLevel = Math.Max(1, lightLevel);
            lightLevel = Math.Min(31, lightLevel);

            int retValue = 1;
            // For a light level of 1..31 no difference can reach 48, so the first entry checked
            // always replaces this start value.
            double bestMatch = 48.0;

            foreach(var item in _arcPowerToLightLevelDict)
            {
                // The nearest table value wins. Light level 2 matches key 11 (2.1) over key 12
                // (2.5), and 31 matches key 28 (33.6).
                double difference = Math.Abs(lightLevel - item.Value);

                // Because of <=, the last enumerated entry is kept among equally close ones.
                if (difference <= bestMatch)
                {
                    retValue = item.Key;
                    bestMatch = difference;
                }
            }

            return retValue;
        }
        //! [LightLevelToArcPower]

        //! [ArcPowerToLightLevelDictionary]
        private static readonly Dictionary<int, double> _arcPowerToLightLevelDict = CreateArcPowerToLightLevelDictionary();

        /// <summary>
        /// Keys 1 to 30 map to rising light levels, and both conversions rely on every key in that
        /// range being present.
        /// </summary>
        private static Dictionary<int, double> CreateArcPowerToLightLevelDictionary()
        {
            Dictionary<int, double> retValue = new Dictionary<int, double>();

            retValue.Add(1, 0.1);
            retValue.Add(2, 0.25);
            retValue.Add(3, 0.35);
            retValue.Add(4, 0.5);
            retValue.Add(5, 0.7);
            retValue.Add(6, 1.0);
            retValue.Add(7, 1.1);
            retValue.Add(8, 1.2);
            retValue.Add(9, 1.4);
            retValue.Add(10, 1.8);
            retValue.Add(11, 2.1);
            retValue.Add(12, 2.5);
            retValue.Add(13, 3.0);
            retValue.Add(14, 3.7);
            retValue.Add(15, 4.2);
            retValue.Add(16, 5.0);
            retValue.Add(17, 5.6);
            retValue.Add(18, 6.1);
            retValue.Add(19, 7.0);
            retValue.Add(20, 8.4);
            retValue.Add(21, 9.9);
            retValue.Add(22, 11.5);
            retValue.Add(23, 14.0);
            retValue.Add(24, 16.8);
            retValue.Add(25, 20.0);
            retValue.Add(26, 23.8);
            retValue.Add(27, 28.0);
            retValue.Add(28, 33.6);
            retValue.Add(29, 39.0);
            retValue.Add(30, 48.0);

            return retValue;
        }
        //! [ArcPowerToLightLevelDictionary]
    }
}
