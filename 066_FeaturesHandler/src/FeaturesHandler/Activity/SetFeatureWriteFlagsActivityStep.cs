namespace FeaturesHandler.Activity
{
    /// <summary>
    /// The steps of marking the memory banks of the features to write.
    /// </summary>
    public enum SetFeatureWriteFlagsActivityStep
    {
        Initialisation,
        SelectedFeaturesByteManagement,
        UnhandledResponses,
        Completed,
        Error
    }
}
