namespace Utility
{
    /// <summary>
    /// Enums shared by several features.
    /// </summary>
    public static class CommonFeatureEnum
    {
        /// <summary>
        /// How a feature shows the enabling mode its device reports: as the feature's enable switch,
        /// split into enabling and default mode, or not at all.
        /// </summary>
        public enum EnablingModeSetting
        {
            Enabled,
            Split,
            NotUsed
        }
    }
}
