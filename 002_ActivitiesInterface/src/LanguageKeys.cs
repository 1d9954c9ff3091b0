namespace ActivitiesInterface
{
    /// <summary>
    /// Resource keys and culture names the activities look texts up with.
    /// </summary>
    public static class LanguageKeys
    {
        /// <summary>
        /// Key of the name of the communication component in the component strings.
        /// </summary>
        public const string COMPONENT_TSL = "COMPONENT_TSL";

        /// <summary>
        /// The culture log texts are written in.
        /// </summary>
        public const string LANG_ENGLISH = "en-US";
    }
}
