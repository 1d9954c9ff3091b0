using System.Collections.Generic;

namespace FeaturesHandler.ViewModelDefaults
{
    /// <summary>
    /// This class holds the default and allowed values for the ActiLume wired
    /// mode feature.
    /// </summary>
    public static class 
        ActiLumeWiredModeViewModelDefaults
    {
        #region Properties

        /// <summary>
        /// This property returns the minimum value for the HoldTimer property
        /// in the ActiLume wired Mode feature.
        /// </summary>
        public static int 
            MinHoldTimer => 
            0x00;

        /// <summary>
        /// This property returns the maximum value for the HoldTimer
        /// property in the ActiLume wired Mode feature.
        /// </summary>
        public static int
            MaxHoldTimer
        {
            // The upper bound is read from resources on every access, so it follows the resource
            // value rather than a compile-time constant; the same entry also bounds SmartTimer.
            get 
            { 
                // The lower bound is always zero, so a resource value below zero would leave an
                // empty range.
                return ResourceReader.GetInt(96); 
            }
        }

        /// <summary>
        /// This property returns the minimum value for the ProlongTimer 
        /// property in the ActiLume wired Mode feature.
        /// </summary>
        public static int
            MinProlongTimer
        {
            get 
            { 
                // Zero is the lower bound for ProlongTimer; the upper bound comes from a different
                // resource entry than HoldTimer.
                return 0x00; 
            }
        }

        /// <summary>
        /// This property returns the maximum value for the ProlongTimer
        /// property in the ActiLume wired Mode feature.
        /// </summary>
        public static int 
            MaxProlongTimer => 
            ResourceReader.GetInt(97);

        /// <summary>
        /// This property returns the minimum value for the SmartTimer 
        /// property in the ActiLume wired Mode feature.
        /// </summary>
        public static int
            MinSmartTimer
        {
            get 
            { 
                // SmartTimer shares the HoldTimer resource entry for its maximum, so changing that
                // entry moves both limits.
                return 0x00; 
            }
        }

        /// <summary>
        /// This property returns the maximum value for the SmartTimer
        /// property in the ActiLume wired Mode feature.
        /// </summary>
        public static int 
            MaxSmartTimer => 
            ResourceReader.GetInt(96);

        /// <summary>
        /// This property returns a dictionary containing the allowed values
        /// for the LightStatus property.
        /// </summary>
        public static Dictionary<int, string> 
            LightStatusValues =>
                new Dictionary<int, string>()
                    {
                        { 0, StringResolver.GetString(7761) },
                        {
                             1,
                             StringResolver.GetString(7783)
                         }
                    };

        /// <summary>
        /// This returns the minimum value for the background level.
        /// </summary>
        public static int 
            MinBackgroundLevel =>
            0x00;

        /// <summary>
        /// This property returns the maximum level for the background.
        /// </summary>
        public static int
            MaxBackgroundLevel
        {
            get 
            { 
                // The same resource entry bounds the switch-on level and, in the other defaults
                // classes, the dim level, background level and setpoint correction factor maximum.
                return ResourceReader.GetInt(86); 
            }
        }

        /// <summary>
        /// This property returns the minimium dwell time.
        /// </summary>
        public static int
            MinDwellTime => 
            0x00;

        /// <summary>
        /// This property returns the maximium dwell time.
        /// </summary>
        public static int 
            MaxDwellTime => 
            ResourceReader.GetInt(79);

        /// <summary>
        /// This property returns the minimum CalibratedSetpoint
        /// </summary>
        public static int 
            MinCalibratedSetpoint =>
            0x00;

        /// <summary>
        /// This property returns the maximum CalibratedSetpoint
        /// </summary>
        public static int 
            MaxCalibratedSetpoint =>
            ResourceReader.GetInt(95);

        /// <summary>
        /// This property returns the minimum value for the 
        /// DaylightRegulationCutoff.
        /// </summary>
        public static byte 
            MinDaylightRegulationCutoff =>
            0x00;

        /// <summary>
        /// This property returns the maximum value for the 
        /// DaylightRegulationCutoff.
        /// </summary>
        public static byte
            MaxDaylightRegulationCutoff
        {
            get 
            { 
                // The resource integer is cast to byte, so only its low eight bits survive; a
                // value above 255 wraps instead of failing.
                return (byte)ResourceReader.GetInt(26); 
            }
        }

        /// <summary>
        /// This property returns a dictionary containing the allowed values
        /// for the OccupancyMode property.
        /// </summary>
        public static Dictionary<int, string> 
            OccupancyModes =>
                new Dictionary<int, string>()
                    {
                        { 0, StringResolver.GetString(7846) },
                        { 1, StringResolver.GetString(7920) },
                        { 2, StringResolver.GetString(7835) }
                    };

        /// <summary>
        /// This property returns a dictionary containing the allowed values
        /// for the GraceTimer property.
        /// </summary>
        public static Dictionary<int, string> 
            GraceTimerValues =>
                new Dictionary<int, string>()
                    {
                        { 0, StringResolver.GetString(7735) },
                        {
                            1,
                            StringResolver.GetString(7691)
                        },
                        {
                            2,
                            StringResolver.GetString(7711)
                        },
                        {
                            ResourceReader.GetInt(62),
                            StringResolver.GetString(7685)
                        },
                        {
                            3,
                            StringResolver.GetString(7693)
                        },
                        {
                            ResourceReader.GetInt(52),
                            StringResolver.GetString(7680)
                        },
                    };

        /// <summary>
        /// This property returns a dictionary containing the allowed values
        /// for the RetentionTimeMs property.
        /// </summary>
        public static Dictionary<int, string> 
            RetentionTimes =>
                new Dictionary<int, string>()
                    {
                        { 0, StringResolver.GetString(7735) },
                        { 1, StringResolver.GetString(7685) },
                        { 2, StringResolver.GetString(7686) },
                        { ResourceReader.GetInt(62), StringResolver.GetString(7778) },
                        { 3, StringResolver.GetString(7805) },
                        { ResourceReader.GetInt(52), StringResolver.GetString(7694) },
                        { ResourceReader.GetInt(32), StringResolver.GetString(7806) },
                        { ResourceReader.GetInt(46), StringResolver.GetString(7770) },
                    };

        /// <summary>
        /// This property returns a dictionary containing the allowed values
        /// for the DaylightRegulationOffset property.
        /// </summary>
        public static Dictionary<int, string>
            DaylightRegulationOffsets => 
            new Dictionary<int, string>()
                    {
                        { 0, StringResolver.GetString(7735) },
                        { 1, StringResolver.GetString(7711) },
                        { 2, StringResolver.GetString(7685) },
                        { ResourceReader.GetInt(62), StringResolver.GetString(7693) },
                        { 3, StringResolver.GetString(7686) },
                        { ResourceReader.GetInt(52), StringResolver.GetString(7911) },
                        { ResourceReader.GetInt(32), StringResolver.GetString(7912) },
                        { ResourceReader.GetInt(46), StringResolver.GetString(7778) },
                    };

        /// <summary>
        /// This property returns a dictionary containing the enum values
        /// for the linking options.
        /// </summary>
        public static Dictionary<int, string> 
            LinkingOptions =>
                new Dictionary<int, string>()
                    {
                        { 0, StringResolver.GetString(7774) },
                        { 1, StringResolver.GetString(7758) },
                        { 2, StringResolver.GetString(7841) }
                    };

        /// <summary>
        /// The switch-on level shares its range with the background level: zero up to the same
        /// resource entry.
        /// </summary>
        public static int MinSwitchOnLevel =>
            0x00;

        public static int MaxSwitchOnLevel =>
            ResourceReader.GetInt(86);

        #endregion
    }
}
