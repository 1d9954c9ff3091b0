namespace FeaturesHandler.Activity
{
    /// <summary>
    /// The steps of loading a project file.
    /// </summary>
    public enum LoadProjectFileActivityStep
    {
        FileExists,
        LogInitialized
    }
}
