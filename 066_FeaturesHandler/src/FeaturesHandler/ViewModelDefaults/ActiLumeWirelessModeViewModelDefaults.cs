using System.Collections.Generic;

namespace FeaturesHandler.ViewModelDefaults
{
    /// <summary>
    /// This class holds the default and allowed values for the ActiLume 
    /// wireless mode feature.
    /// </summary>
    public static class 
        ActiLumeWirelessModeViewModelDefaults
    {
        #region Properties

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
        /// for the RetentionTime property.
        /// </summary>
        public static Dictionary<int, string>
            RetentionTime =>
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
        /// This property returns the minimum value for the HoldTimer property
        /// in the AcliLume wireless ModeFeature.
        /// </summary>
        public static int
            MinHoldTimer 
        { 
            // Every get returns a new dictionary built from resources, so callers may change their
            // copy without touching the others; a resource key equal to 0 to 3 would make the
            // initializer throw on a duplicate key.
            get 
            { 
                return 0x00; 
            } 
        }

        /// <summary>
        /// This property returns the maximum value for the HoldTimer
        /// property in the AcliLume wireless Mode Feature.
        /// </summary>
        public static int
            MaxHoldTimer 
        { 
            get 
            { 
                // The wireless hold timer uses the same resource maximum as the wired hold and
                // smart timers.
                return ResourceReader.GetInt(96); 
            } 
        }

        /// <summary>
        /// This property returns the minimum value for the ProlongTimer 
        /// property in the ActiLume wireless Mode feature.
        /// </summary>
        public static int
            MinProlongTimer
        { 
            get 
            { 
                return 0x00; 
            } 
        }

        /// <summary>
        /// This property returns the maximum value for the ProlongTimer
        /// property in the ActiLume wireless Mode feature.
        /// </summary>
        public static int 
            MaxProlongTimer =>
            ResourceReader.GetInt(97);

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
                // The background level maximum uses the shared level entry, matching the wired
                // mode defaults.
                return ResourceReader.GetInt(86); 
            } 
        }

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

        #endregion
    }
}
