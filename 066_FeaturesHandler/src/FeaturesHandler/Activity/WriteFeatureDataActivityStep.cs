namespace FeaturesHandler.Activity
{
    /// <summary>
    /// The steps of writing the features to a device.
    /// </summary>
    public enum WriteFeatureDataActivityStep
    {
        Nothing,
        WriteFeatureData
    }
}
