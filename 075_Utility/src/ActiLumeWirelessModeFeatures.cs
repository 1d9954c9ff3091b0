/*
 * Holds the constant keys of the wireless ActiLume mode group and converts mode numbers to display
 * names. Here the instance FeatureId returns the static key, so both give the same string, unlike
 * the wired mode group. The name table is rebuilt on each call and nothing is stored.
 */
using System;

namespace Utility
{
    public class ActiLumeWirelessModeFeatures : IFeatures
    {
        public static string FeatureIdValue { get { return "ACTLWIRELESSMODE"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string GeneralValues { get { return "ACTLGEN"; } }
        public string GroupValues { get { return "ACTLGRP"; } }
        public string LongName { get { return "ACTLMODE"; } }
        public string ShortName { get { return "MODE"; } }
        public string HoldTimer { get { return "HT"; } }
        public string ProlongTimer { get { return "PT"; } }
        public string LightStatusOnPowerUp { get { return "LSTEXTTMRLVL"; } }
        public string ProlongTimeBackgroundLevel { get { return "PLBC"; } }
        public string GroupOccupancyMode { get { return "GRPMODE"; } }
        public string RetentionTime { get { return "RET"; } }
        public string CalibratedSetpoint { get { return "SETPT"; } }

        /// <summary>
        /// Maps modes 1 to 48 using its own numbering. Mode 1 is "VS" and mode 4 is "ML". Modes 3
        /// and 11 to 20 are "Auto TMRLVL". Modes 21 to 26 are "Channel 0" to "Channel 5", and modes
        /// 27 to 48 are again "Auto TMRLVL". Zero, negative values and values above 48 throw
        /// ArgumentException.
        /// </summary>
        public string GetActiLumeWirelessModeName(int mode)
        {
            string[] modeNames = new string[26];

            modeNames[0] = "VS";
            modeNames[1] = "OFF";
            modeNames[2] = "Auto TMRLVL";
            modeNames[3] = "ML";
            modeNames[4] = "AF";
            modeNames[5] = "ML/AF";
            modeNames[6] = "AN";
            modeNames[7] = "ML/AN";
            modeNames[8] = "PF";
            modeNames[9] = "ML/PF";
            modeNames[10] = "Auto TMRLVL";
            modeNames[11] = "Auto TMRLVL";
            modeNames[12] = "Auto TMRLVL";
            modeNames[13] = "Auto TMRLVL";
            modeNames[14] = "Auto TMRLVL";
            modeNames[15] = "Auto TMRLVL";
            modeNames[16] = "Auto TMRLVL";
            modeNames[17] = "Auto TMRLVL";
            modeNames[18] = "Auto TMRLVL";
            modeNames[19] = "Auto TMRLVL";
            modeNames[20] = "Channel 0";
            modeNames[21] = "Channel 1";
            modeNames[22] = "Channel 2";
            modeNames[23] = "Channel 3";
            modeNames[24] = "Channel 4";
            modeNames[25] = "Channel 5";

            if ((mode < 1) || (mode > 48))
            {
                throw new ArgumentException("No description for such mode");
            }

            // The table has 26 slots, so this branch keeps mode 27 from reading index 26, which
            // would be out of range.
            if (mode >= 27)
            {
                return "Auto TMRLVL";
            }

            return modeNames[mode - 1];
        }
    }
}
