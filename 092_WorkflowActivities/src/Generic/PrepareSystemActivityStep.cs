namespace WorkflowActivities.Generic
{
    /// <summary>
    /// The steps of preparing the catalogue and the communication for a run.
    /// </summary>
    public enum PrepareSystemActivityStep
    {
        CheckPolicy,
        CheckDatabase,
        ConnectInterface,
        Error
    }
}
