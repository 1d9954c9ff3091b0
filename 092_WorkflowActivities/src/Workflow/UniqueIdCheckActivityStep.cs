namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// The only step of checking that a device was not configured before.
    /// </summary>
    public enum UniqueIdCheckActivityStep
    {
        CheckUniqueId
    }
}
