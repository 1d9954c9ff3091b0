namespace FeaturesHandler.Activity
{
    /// <summary>
    /// The steps of reading the features of a device.
    /// </summary>
    public enum ReadFeatureDataActivityStep
    {
        Initial,
        ReadData,
        Finish
    }
}
