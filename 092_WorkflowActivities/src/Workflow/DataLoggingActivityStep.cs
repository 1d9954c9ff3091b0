namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// The step of the DataLoggingActivity.
    /// </summary>
    public enum DataLoggingActivityStep
    {
        WriteDataLoggingFile
    }
}
