namespace WorkflowActivities.MultiOneExpress
{
    /// <summary>
    /// The steps of deciding which values of the device are read.
    /// </summary>
    public enum DetermineFeaturesToReadActivityStep
    {
        DetermineFeatures,
        Error
    }
}
