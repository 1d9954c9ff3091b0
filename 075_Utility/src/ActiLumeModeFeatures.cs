/*
 * Holds the fixed keys of the ActiLume mode group and turns a numeric mode into its display name.
 * GeneralValues returns the same key as ActiLumeGeneralFeatures.FeatureIdValue, which ties the two
 * groups together. Nothing is stored between calls, and the name table is rebuilt on every lookup.
 */
using System;

namespace Utility
{
    public class ActiLumeModeFeatures : IFeatures
    {
        public static string FeatureIdValue { get { return "ACTLMODE"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string GeneralValues { get { return "ACTLGEN"; } }
        public string GroupValues { get { return "ACTLGRP"; } }
        public string LongName { get { return "ACTLMODE"; } }
        public string ShortName { get { return "MODE"; } }
        /// <summary>
        /// The name a mode is shown under; the feature's long name.
        /// </summary>
        public string Caption { get { return LongName; } }
        public string HoldTimer { get { return "HT"; } }
        public string ProlongTimer { get { return "PT"; } }
        public string SmartTimer { get { return "ST"; } }
        public string GraceTimer { get { return "TMRGRACE"; } }
        public string GraceFading { get { return "GF"; } }
        public string LightStatusOnPowerUp { get { return "LSTEXTTMRLVL"; } }
        public string ProlongTimeBackgroundLevel { get { return "PLBC"; } }
        public string RetentionTime { get { return "RET"; } }
        public string GroupOccupancyMode { get { return "GRPMODE"; } }
        public string GroupDaylightOverride { get { return "GRPDO"; } }
        public string GroupDaylightSwitching { get { return "GRPGDS"; } }
        public string GroupDaylightRegulation { get { return "GRPDYR"; } }
        public string GroupDaylightOffset { get { return "TXTGRPDO"; } }
        public string GroupActivateDaylightRegulation { get { return "GEA"; } }
        public string ModeBasedLinking { get { return "MBLC"; } }
        public string GroupBasedLinking { get { return "GBLC"; } }

        /// <summary>
        /// Maps a 1-based mode number to its name: mode 1 gives "ML", mode 3 gives "ML/AF", and
        /// every mode from 12 to 16 gives "Auto TMRLVL". Anything below 1 or above 16, including 0
        /// and negative values, throws ArgumentException instead of reading the table.
        /// </summary>
        public string GetActiLumeModeName(int mode)
        {
            string[] modeNames = new string[16];

            modeNames[0] = "ML";
            modeNames[1] = "AF";
            modeNames[2] = "ML/AF";
            modeNames[3] = "AN";
            modeNames[4] = "ML/AN";
            modeNames[5] = "PF";
            modeNames[6] = "ML/PF";
            modeNames[7] = "DO";
            modeNames[8] = "FB/DO";
            modeNames[9] = "DZE";
            modeNames[10] = "OS/DO";
            modeNames[11] = "Auto TMRLVL";
            modeNames[12] = "Auto TMRLVL";
            modeNames[13] = "Auto TMRLVL";
            modeNames[14] = "Auto TMRLVL";
            modeNames[15] = "Auto TMRLVL";

            // The range check runs before indexing, so mode 0 or 17 throws ArgumentException
            // rather than an IndexOutOfRangeException from mode - 1.
            if ((mode < 1) || (mode > 16))
            {
                throw new ArgumentException("No description for such mode");
            }

            // Mode numbers start at 1, so mode 5 reads slot 4, which is "ML/AN".
            return modeNames[mode - 1];
        }
    }
}
