namespace FeaturesHandler.Activity
{
    /// <summary>
    /// The steps of opening a feature file.
    /// </summary>
    public enum OpenFileActivityStep
    {
        WaitForUserToBrowseForFeatureFile,
        ReadAndInitializeFeatureFile,
        AwaitUserToAcknowledgeError
    }
}
