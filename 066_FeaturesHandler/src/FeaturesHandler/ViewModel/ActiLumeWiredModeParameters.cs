/*
 * Gives a fixed set of string keys, each a literal starting with '#', as read-only static
 * properties, so that callers share one spelling of each key.
 */
namespace FeaturesHandler.ViewModel
{
    public static class ActiLumeWiredModeParameters
    {
        /// <summary>
        /// Each expression-bodied getter returns the same literal on every access and has no
        /// setter, so none of these keys can change at run time.
        /// </summary>
        public static string HoldTimer => "#HoldTimer";
        public static string ProlongTimer => "#ProlongTimer";
        public static string ProlongTimeInfinite => "#ProlongTimeInfinite";
        public static string SmartTimer => "#SmartTimer";
        public static string LightStatus => "#LightStatus";
        public static string BackgroundLevel => "#BackgroundLevel";
        public static string DwellTime => "#DwellTime";
        public static string CalibratedSetpoint => "#CalibratedSetpoint";
        public static string GroupData => "#GroupData";
        public static string DaylightRegulationCutoff => "#DaylightRegulationCutoff";
        public static string ModeBasedLinking => "#ModeBasedLinking";
        public static string ModeBasedLinkingValue => "#ModeBasedLinkingValue";
        public static string GroupBasedLinking => "#GroupBasedLinking";
        public static string GroupBasedLinkingValue => "#GroupBasedLinkingValue";
        public static string GraceTimer => "#GraceTimer";
        public static string GraceFading => "#GraceFading";
        public static string RetentionTime => "#RetentionTime";
        public static string GroupModeValue => "#GroupModeValue";
    }
}
