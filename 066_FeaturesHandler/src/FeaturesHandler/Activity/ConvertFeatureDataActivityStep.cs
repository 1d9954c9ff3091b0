namespace FeaturesHandler.Activity
{
    /// <summary>
    /// The steps of converting the data of a feature file to the features of the devices.
    /// </summary>
    public enum ConvertFeatureDataActivityStep
    {
        Idle,
        Error,
        UnmappedFeatures
    }
}
