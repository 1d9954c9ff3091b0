namespace FeatureDloDls
{
    /// <summary>
    /// Messages of the view model's own errors.
    /// </summary>
    internal static class BackendResources
    {
        internal const string Shared_Error_ModelIsNotOfCorrectType = "The model is not of the correct type.";
    }
}
