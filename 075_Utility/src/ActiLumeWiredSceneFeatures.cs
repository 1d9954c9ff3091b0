namespace Utility
{
    /// <summary>
    /// Scene-setting keys for the wired variant.
    /// </summary>
    public class ActiLumeWiredSceneFeatures : IFeatures
    {
        public string FeatureId { get { return "ACTLSCENE"; } }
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
