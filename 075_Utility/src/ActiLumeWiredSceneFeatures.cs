namespace Utility
{
    /// <summary>
    /// Scene-setting keys for the wired variant.
    /// </summary>
    public class ActiLumeWiredSceneFeatures : IFeatures
    {
        public string FeatureId { get { return "ACTLSCENE"; } }

        /// <summary>
        /// The catalogue key of this group. The id above is shared with other ActiLume groups, so
        /// the key differs from it to stay unique.
        /// </summary>
        public static string FeatureIdValue { get { return "ACTLWIREDSCENE"; } }
        public string Values { get { return "VAL"; } }
        public string LongName { get { return "ACTLSTEXTG"; } }
        public string ShortName { get { return "SCENET"; } }
        /// <summary>
        /// Uses the same key as GroupDaylightRegulation in the wired mode set.
        /// </summary>
        public string GroupDimBehavior { get { return "GRPDYR"; } }
        public string GroupDimLevel { get { return "GRPDL"; } }
    }
}
