namespace FeaturesHandler.Activity
{
    /// <summary>
    /// The steps of creating the 1-10V minimum dim level feature to write.
    /// </summary>
    public enum CreateMinDimLevel1To10VFeatureActivityStep
    {
        CreateMinDimLevel1To10V,
        MissingWriteFeature
    }
}
