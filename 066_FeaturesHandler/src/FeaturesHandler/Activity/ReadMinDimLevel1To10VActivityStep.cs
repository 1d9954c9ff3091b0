namespace FeaturesHandler.Activity
{
    /// <summary>
    /// The steps of reading the 1-10V minimum dim level of a device.
    /// </summary>
    public enum ReadMinDimLevel1To10VActivityStep
    {
        Initialization,
        Completed,
        Error
    }
}
