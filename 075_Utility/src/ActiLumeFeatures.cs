namespace Utility
{
    /// <summary>
    /// The id the ActiLume group reports as its id and both names.
    /// </summary>
    public partial class ActiLumeFeatures
    {
        public static string FeatureIdValue { get { return "ACTL"; } }
    }
}
