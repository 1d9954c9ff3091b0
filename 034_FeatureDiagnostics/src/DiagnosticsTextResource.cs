/*
 * Supplies localized display strings for diagnostics values and units by looking each one up in
 * ResourceStrings by numeric id when the property is read. It also holds string keys and enums for
 * names that take a suffix. Nothing is cached, so every read repeats the lookup and returns text
 * from whatever state ResourceStrings is in at that moment. Unit groups the unit labels behind an
 * instance that the static Unit property creates anew on each access.
 */
using Utility;
using Languages;

namespace FeatureDiagnostics
{
    public static class DiagnosticsTextResource
    {
        /// <summary>
        /// Unit holds no state, so each new instance gives the same lookups; callers chain through
        /// it as DiagnosticsTextResource.Unit.Seconds, as the motor-controller handler does.
        /// </summary>
        public static Unit Unit
        { 
            get 
            {
                return new Unit();
            }
        }

        // Drivers

        public static string SystemStarts { get { return ResourceStrings.GetString(26648); } }

        public static string SystemOnTime { get { return ResourceStrings.GetString(26629); } }

        public static string ModuleOnTime { get { return ResourceStrings.GetString(26742); } }

        public static string MaximumRecordedDriverTemperature { get { return ResourceStrings.GetString(26723); } }

        public static string MinimumRecordedDriverTemperature { get { return ResourceStrings.GetString(26688); } }

        public static string MaximumRecordedLedModuleTemperature { get { return ResourceStrings.GetString(27041); } }

        public static string MinimumRecordedLedModuleTemperature { get { return ResourceStrings.GetString(27013); } }

        public static string MainsOvervoltageCount { get { return ResourceStrings.GetString(27113); } }

        public static string LedModuleVoltage { get { return ResourceStrings.GetString(27075); } }

        public static string LedModuleCurrent { get { return ResourceStrings.GetString(26928); } }

        public static string DriverTemperature { get { return ResourceStrings.GetString(26913); } }

        public static string LedModuleTemperature { get { return ResourceStrings.GetString(26903); } }

        public static string LedModuleDimLevel { get { return ResourceStrings.GetString(26888); } }

        public static string HistoryFaultCode { get { return ResourceStrings.GetString(27006); } }

        public static string LampOnCyclesCount { get { return ResourceStrings.GetString(26991); } }

        public static string ShortCircuit { get { return ResourceStrings.GetString(26973); } }

        public static string OpenCircuit { get { return ResourceStrings.GetString(26958); } }

        public static string ModuleNtcMissing { get { return ResourceStrings.GetString(28346); } }

        public static string ModuleLightReductionActive { get { return ResourceStrings.GetString(28331); } }

        public static string ModuleTemperatureTooHigh { get { return ResourceStrings.GetString(28294); } }

        public static string MainsTooHigh { get { return ResourceStrings.GetString(28415); } }

        public static string MainsTooLow { get { return ResourceStrings.GetString(28392); } }

        public static string StartFadeUpActive { get { return ResourceStrings.GetString(28372); } }

        public static string DriverLightReductionActive { get { return ResourceStrings.GetString(28362); } }

        /// <summary>
        /// Titles for whole histograms only; the label of each bin inside a histogram is built by
        /// DiagnosticsScript.GetDisplayableBinRangeString from its bounds.
        /// </summary>
        public static string StartupDriverTemperatureHistogram { get { return ResourceStrings.GetString(28193); } }

        public static string SteadyStateLedModuleTemperatureHistogram { get { return ResourceStrings.GetString(28167); } }

        public static string SteadyStateDriverTemperatureHistogram { get { return ResourceStrings.GetString(28268); } }

        public static string LedModuleCurrentHistogram { get { return ResourceStrings.GetString(28598); } }

        public static string LampVoltageHistogram { get { return ResourceStrings.GetString(28588); } }

        public static string MainsVoltageHistogram { get { return ResourceStrings.GetString(28545); } }

        // Motor Controllers

        public static string LampOnTime { get { return ResourceStrings.GetString(28667); } }

        /// <summary>
        /// Together with LampOnTime above, these six are the seven names
        /// DiagnosticsMotorControllerScriptV1 gives its decoded counters, the move counts as single
        /// values and the on-times as time values.
        /// </summary>
        public static string TiltMotorMoveCount { get { return ResourceStrings.GetString(28646); } }

        public static string TiltMotorOnTime { get { return ResourceStrings.GetString(28629); } }

        public static string PanMotorMoveCount { get { return ResourceStrings.GetString(28613); } }

        public static string PanMotorOnTime { get { return ResourceStrings.GetString(28475); } }

        public static string ZoomMotorMoveCount { get { return ResourceStrings.GetString(28458); } }

        public static string ZoomMotorOnTime { get { return ResourceStrings.GetString(28441); } }

        public static string LampEmergencyTime { get { return ResourceStrings.GetString(28425); } }

        public static string LampTotalOperationTime { get { return ResourceStrings.GetString(28543); } }

        public static string LastDurationTestTime { get { return ResourceStrings.GetString(28502); } }

        public static string TimeSinceLastDurationTest { get { return ResourceStrings.GetString(28491); } }

        public static string TotalNumberOfDischargeCycles { get { return ResourceStrings.GetString(27809); } }

        // Display-name keys that get a suffix from the value's DisplayNameExt

        public const string LastSetTemperatureChange = "LastSetTemperatureChange";

        /// <summary>
        /// Unlike the properties above, these keys are plain constant strings rather than
        /// ResourceStrings lookups, so they are the same in every language and can be compared
        /// directly.
        /// </summary>
        public const string IntensityHasBeenChangedAfterCommission = "IntensityHasBeenChangedAfterCommission";

        public const string ProductNode = "ProductNode";

        /// <summary>
        /// Suffixes of LastSetTemperatureChange; ChangedByOneDegree is also the one-degree limit.
        /// </summary>
        public enum Temps
        {
            /// <summary>
            /// Starting at 1 numbers the next two members 2 and 3, so no member of Temps has the
            /// value 0.
            /// </summary>
            ChangedByOneDegree = 1,
            ChangedByMoreThanOneDegreeIndex1,
            ChangedByMoreThanOneDegreeIndex2
        }

        public enum Intensity
        {
            /// <summary>
            /// As the only member without an explicit value, Changed is 0, the default of the enum.
            /// </summary>
            Changed
        }

        public enum Boolean
        {
            /// <summary>
            /// No is 0 and Yes is 1, so casting an integer 0 or 1 to this enum picks the matching
            /// member.
            /// </summary>
            No,
            Yes
        }
    }

    /// <summary>
    /// Unit labels for a value's DisplayUnit; like the static properties, each getter looks its
    /// string up afresh.
    /// </summary>
    public class Unit
    {
        public string Hours
        {
            get
            {
                return ResourceStrings.GetString(27778);
            }
        }

        public string DegreesCelsius
        {
            get
            {
                return ResourceStrings.GetString(27780);
            }
        }

        public string Volts
        {
            get
            {
                return ResourceStrings.GetString(27895);
            }
        }

        public string MilliAmps
        {
            get
            {
                return ResourceStrings.GetString(27897);
            }
        }

        public string Percent
        {
            get
            {
                return ResourceStrings.GetString(27879);
            }
        }

        public string Time
        {
            get
            {
                return ResourceStrings.GetString(27887);
            }
        }

        /// <summary>
        /// Seconds is the unit the motor-controller handler gives to every time value it adds.
        /// </summary>
        public string Seconds
        {
            get
            {
                return ResourceStrings.GetString(27856);
            }
        }

        public string Minutes
        {
            get
            {
                return ResourceStrings.GetString(27864);
            }
        }

        public string Days
        {
            get
            {
                return ResourceStrings.GetString(27840);
            }
        }
    }
}
