namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// The steps of configuring and finishing a batch.
    /// </summary>
    public enum BatchActivityStep
    {
        WaitForUserToEnterBatchSize,
        AwaitUserToAcknowledgeError,
        BatchFinished
    }
}
