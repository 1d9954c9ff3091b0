namespace
    FeaturesHandler.Scripts.ActiLume
{
    /// <summary>
    /// Setters accept any int, negatives included; nothing checks the index against the count.
    /// </summary>
    public class ActiLumeWiredSceneData
    {
        private int wiredSceneIndex;
        private int wiredSceneCount;
        internal int WiredSceneIndex
        {
            get { return wiredSceneIndex; }
            set { wiredSceneIndex = value; }
        }
        internal int WiredSceneCount
        {
            get { return wiredSceneCount; }
            set { wiredSceneCount = value; }
        }

        /// <summary>
        /// How the group dims in the scene: automatic, ignore or manual (0 to 2).
        /// </summary>
        internal int DimBehavior { get; set; }

        /// <summary>
        /// The group's dim level in the scene, 0 to 100.
        /// </summary>
        internal int GroupDimLevel { get; set; }
    }
}
