namespace WorkflowActivities.Generic
{
    /// <summary>
    /// The steps of ending a run.
    /// </summary>
    public enum StopActivityStep
    {
        Stop,
        AwaitUserToAcknowledgeResult
    }
}
