namespace ActivitiesExecutor
{
    /// <summary>
    /// Why an executor's run ended. Shutdown is what Executor.Shutdown reports as Terminated, and
    /// Completed is a successful run, so those pairs share one value.
    /// </summary>
    public enum ExecutionDone
    {
        Nothing = 0,
        Success = 1,
        Completed = Success,
        Cancel = 2,
        SingleShot = 3,
        Restart = 4,
        Terminated = 5,
        Shutdown = Terminated,
        BackToBeginning = 6,
        UnknownWorkflow = 7,
    }
}
