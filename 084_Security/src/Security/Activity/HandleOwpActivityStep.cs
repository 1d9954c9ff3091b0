namespace Security.Activity
{
    /// <summary>
    /// Different steps within the activity
    /// </summary>
    public enum HandleOwpActivityStep
    {
        /// <summary>
        /// Handle owp
        /// </summary>
        HandleOwp,

        /// <summary>
        /// Owp error
        /// </summary>
        OwpPasswordError,

        /// <summary>
        /// Checking the device's write protection before the features are written
        /// </summary>
        PerformingFeaturePersistency
    }
}
