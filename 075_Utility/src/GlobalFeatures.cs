namespace Utility
{
    /// <summary>
    /// Keys and texts that all features share.
    /// </summary>
    public class GlobalFeatures
    {
        /// <summary>
        /// Appended to a lamp type reported in two versions; {0} takes the feature's own wording.
        /// </summary>
        public string OutOfSync { get { return " ({0})"; } }
    }
}
