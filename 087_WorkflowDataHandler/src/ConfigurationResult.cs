namespace WorkflowDataHandler
{
    /// <summary>
    /// The outcome of configuring a device, as written to the data log.
    /// </summary>
    public enum ConfigurationResult
    {
        Success,
        Failure
    }
}
