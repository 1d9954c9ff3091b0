namespace ActivitiesInterface
{
    /// <summary>
    /// The user's answer to a step that waits for input; Initial means no answer yet.
    /// </summary>
    public enum UserAction
    {
        Initial = 0,
        FailureOk,
        FailureRetry,
        FailureCanceled,
        Cancel,
        CancelOperation,
        Abort,
        Retry,
        Skip,
    }
}
