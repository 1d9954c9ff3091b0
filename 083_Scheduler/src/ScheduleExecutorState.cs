namespace Scheduler
{
    /// <summary>
    /// The state of a <see cref="ScheduleExecutor"/>; a run that has ended is stopped, so
    /// <see cref="Finished"/> is <see cref="Stopped"/>.
    /// </summary>
    public enum ScheduleExecutorState
    {
        Running,
        Paused,
        Stopped,
        Finished = Stopped
    }
}
