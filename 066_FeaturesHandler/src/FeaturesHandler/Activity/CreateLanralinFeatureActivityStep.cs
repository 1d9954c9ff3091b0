namespace FeaturesHandler.Activity
{
    /// <summary>
    /// The steps of creating the Lanralin feature to write.
    /// </summary>
    public enum CreateLanralinFeatureActivityStep
    {
        CreateFeature
    }
}
