/*
 * Holds fixed display and key strings for mode parameters as static read-only properties. Each
 * property returns the same literal every time.
 */
namespace FeaturesHandler.ViewModel
{
    public static class ActiLumeModeParameters
    {
        public static string HoldTimer => "Hold Timer";
        public static string ProlongTimer => "Prolong Timer";
        public static string SmartTimer => "Smart Timer";
        public static string GraceTimer => "Grace Timer";
        public static string LightStatus => "Light Status";
        public static string ProlongTimeBackgroundLevel => "Prolong Time Background Level";
        public static string GraceFading => "Grace Fading";
        public static string RetentionTime => "Retention Time";
        public static string GroupData => "GroupData";
        public static string ModeBasedLinking => "ModeBasedLinking";
        /// <summary>
        /// Paired entries: the unsuffixed name has no spaces, and the Value variant is the same
        /// words with spaces.
        /// </summary>
        public static string ModeBasedLinkingValue => "Mode Based Linking";
        public static string GroupBasedLinking => "GroupBasedLinking";
        public static string GroupBasedLinkingValue => "Group Based Linking";
        public static string GroupModeValue => "Group Mode";
    }
}
