namespace FeaturesHandler.Activity
{
    /// <summary>
    /// The steps of checking a device against a feature file.
    /// </summary>
    public enum CheckIfDeviceMatchesFileActivityStep
    {
        CheckDeviceMatchesFile,
        DeviceDoesNotMatchFile
    }
}
