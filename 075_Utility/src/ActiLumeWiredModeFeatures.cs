/*
 * Holds the constant keys of the wired ActiLume mode group and maps mode numbers to display names.
 * Its instance FeatureId matches that of ActiLumeModeFeatures. FeatureIdExtension supplies an
 * extra key that the other mode groups do not have. Each name lookup builds its table afresh, so
 * the class keeps no state.
 */
using System;

namespace Utility
{
    public class ActiLumeWiredModeFeatures : IFeatures
    {
        public string FeatureId { get { return "ACTLMODE"; } }

        /// <summary>
        /// The catalogue key of this group. The id above is shared with other ActiLume groups, so
        /// the key differs from it to stay unique.
        /// </summary>
        public static string FeatureIdValue { get { return "ACTLWIREDMODE"; } }
        public string FeatureIdExtension { get { return "ID"; } }
        public string GeneralValues { get { return "ACTLGEN"; } }
        public string GroupValues { get { return "ACTLGRP"; } }
        public string LongName { get { return "ACTLMODE"; } }
        public string ShortName { get { return "MODE"; } }
        public string HoldTimer { get { return "HT"; } }
        public string ProlongTimer { get { return "PT"; } }
        public string SmartTimer { get { return "ST"; } }
        public string LightStatusOnPowerUp { get { return "LSTEXTTMRLVL"; } }
        public string BackgroundLevel { get { return "OCCBGL"; } }
        public string DwellTime { get { return "DWELL"; } }
        public string CalibratedSetpoint { get { return "SETPT"; } }
        public string DaylightRegulationCutoff { get { return "DAYLIGHTCUTOFF"; } }
        public string GroupOccupancyMode { get { return "GRPMODE"; } }
        public string GroupDaylightOverride { get { return "GRPDO"; } }
        public string GroupDaylightSwitching { get { return "GRPGDS"; } }
        public string GroupDaylightRegulation { get { return "GRPDYR"; } }
        public string GroupDaylightOffset { get { return "TXTGRPDO"; } }
        public string GroupLocalOccupancySwitchOnLevel { get { return "LOCOCCSO"; } }
        public string GroupBasedLinking { get { return "GBLC"; } }
        public string ModeBasedLinking { get { return "MBLC"; } }
        public string GraceTimer { get { return "TMRGRACE"; } }
        public string GraceFading { get { return "GF"; } }
        public string RetentionTime { get { return "RET"; } }

        /// <summary>
        /// Accepts modes 1 to 48. Modes 1 to 11 are read from the table; for example, mode 10 gives
        /// "DZE". Every mode from 12 to 48 gives "Auto TMRLVL". ActiLumeModeFeatures rejects
        /// anything above 16, but modes 17 to 48 are valid here.
        /// </summary>
        public string GetActiLumeWiredModeName(int mode)
        {
            string[] modeNames = new string[11];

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

            if ((mode < 1) || (mode > 48))
            {
                throw new ArgumentException("No description for such mode");
            }

            // This check must come before indexing because the table has only 11 slots; without
            // it, mode 12 would read index 11 and throw IndexOutOfRangeException.
            if (mode >= 12)
            {
                return "Auto TMRLVL";
            }

            // Mode 11 is the last mode read from the table; it lands on slot 10, which is "OS/DO".
            return modeNames[mode - 1];
        }
    }
}
