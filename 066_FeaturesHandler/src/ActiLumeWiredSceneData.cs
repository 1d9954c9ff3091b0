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
    }
}
