namespace FeaturesHandler.Activity
{
    /// <summary>
    /// The steps of setting up the features to write.
    /// </summary>
    public enum InitializeFeaturesToWriteStep
    {
        Initialize,
        NoDataToWrite
    }
}
