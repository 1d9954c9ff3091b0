namespace FeaturesHandler.Activity
{
    /// <summary>
    /// How the devices of a workflow are configured: one by one in production, in a batch from a
    /// feature file, or offline without a project file.
    /// </summary>
    public enum ConfigurationType
    {
        Production,
        Batch,
        Offline
    }
}
