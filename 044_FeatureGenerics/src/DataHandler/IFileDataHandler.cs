namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// A data handler that turns its view model into the feature data of a feature file and back.
    /// </summary>
    public interface IFileDataHandler
    {
        bool IsDataValidForSaving();

        FeatureData GetFeatureData(bool allowSaving);

        /// <summary>
        /// Returns a validated model built from the data, or null when the data cannot be loaded.
        /// </summary>
        ViewModel.FeatureViewModel SetFeatureData(FeatureData featureData, bool allowLoadingEnabled, bool allowLoadingConfiguration);
    }
}
