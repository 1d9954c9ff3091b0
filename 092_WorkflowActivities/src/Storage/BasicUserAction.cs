namespace WorkflowActivities.Storage
{
    /// <summary>
    /// What the user chose to do with the next device.
    /// </summary>
    public enum BasicUserAction
    {
        Initialize,
        Read,
        Start,
        ReadWrite
    }
}
