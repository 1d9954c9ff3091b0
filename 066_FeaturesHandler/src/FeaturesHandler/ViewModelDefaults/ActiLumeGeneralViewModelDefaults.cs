/*
 * Supplies fixed lookup tables that map integer codes to display text for general ActiLume
 * settings, plus bounds for the calibrated setpoint. Every dictionary property builds and returns
 * a fresh instance on each read, so a caller that edits the result changes nothing seen by other
 * callers.
 */
using System.Collections.Generic;

namespace FeaturesHandler.ViewModelDefaults
{
    public static class ActiLumeGeneralViewModelDefaults
    {
        public static Dictionary<int, string> Configurations
        {
            get
            {
                var configurationsDict = new Dictionary<int, string>
                {
                    {0, "Conventional"},
                    {1, "Control Gear BLO"},
                    {2, "RGB(W)"}
                };
                return configurationsDict;
            }
        }

        /// <summary>
        /// Seven channel codes, 0 to 6. The first four texts carry an A prefix and the rest are
        /// two-digit numbers.
        /// </summary>
        public static Dictionary<int, string> IrChannels
        {
            get
            {
                var channelsDict = new Dictionary<int, string>
                {
                    {0, "A1"},
                    {1, "A2"},
                    {2, "A3"},
                    {3, "A4"},
                    {4, "01"},
                    {5, "02"},
                    {6, "03"}
                };
                return channelsDict;
            }
        }

        public static Dictionary<int, string> Regions
        {
            get
            {
                var regionsDicts = new Dictionary<int, string>
                {
                    {0, "USA"},
                    {1, "ROW"}
                };
                return regionsDicts;
            }
        }

        /// <summary>
        /// Sixteen entries with codes 0 to 15, each mapped to its displayed text.
        /// </summary>
        public static Dictionary<int, string> FadeTimes
        {
            get
            {
                var fadeTimesDicts = new Dictionary<int, string>
                {
                    {0,"0.70 sec"},
                    {1,"100 ms"},
                    {2,"200 ms"},
                    {3,"300 ms"},
                    {4,"500 ms"},
                    {5,"700 ms"},
                    {6,"1000 ms"},
                    {7,"1.5 sec"},
                    {8,"2 sec"},
                    {9,"3 sec"},
                    {10,"4 sec"},
                    {11,"5 sec"},
                    {12,"7 sec"},
                    {13,"10 sec"},
                    {14,"15 sec"},
                    {15,"20 sec"}
                };
                return fadeTimesDicts;
            }
        }

        public static Dictionary<int, string> Modes
        {
            get
            {
                var modesList = new Dictionary<int, string>();
                // Generated rather than listed: codes 1 to 60 inclusive, each mapped to its own
                // number in invariant-culture text (7 maps to "7"). There is no code 0.
                for(int i = 1; i <= 60; ++i)
                    modesList.Add(i, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
                return modesList;
            }
        }

        public static Dictionary<int, string> OccupancyModes
        {
            get
            {
                var occupancyModesList = new Dictionary<int, string>
                {
                    {0, "No Light"},
                    {1, "Follow PIR"},
                    {2, "Constant Background Light"}
                };
                return occupancyModesList;
            }
        }

        /// <summary>
        /// Lower and upper calibrated setpoint bounds, 0 and 95, returned as constants on each
        /// read.
        /// </summary>
        public static int MinCalibratedSetpoint
        {
            get { return 0; }
        }

        public static int MaxCalibratedSetpoint
        {
            get { return 95; }
        }
    }
}
