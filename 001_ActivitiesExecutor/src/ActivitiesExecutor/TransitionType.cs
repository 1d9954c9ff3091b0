namespace ActivitiesExecutor
{
    /// <summary>
    /// How an activity ended, as the key of its transition. The state machines store targets
    /// under the On* names and the executor asks under the plain ones, so each pair shares one
    /// value.
    /// </summary>
    public enum TransitionType
    {
        OnSuccess = 0,
        Success = OnSuccess,
        OnFailure = 1,
        Failure = OnFailure,
        OnCancel = 2,
        Cancel = OnCancel,
        OnSkip = 3,
        Skip = OnSkip,
        OnRetry = 4,
        Retry = OnRetry,
        Supplementary = OnSuccess,
    }
}
