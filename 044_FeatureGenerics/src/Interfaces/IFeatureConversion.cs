using System.Collections.Generic;
using FeatureGenerics.DataHandler;

namespace FeatureGenerics.Interfaces
{
    /// <summary>
    /// Converts the feature data of a feature file to another version of the feature.
    /// </summary>
    public interface IFeatureConversion
    {
        bool ConversionPossible(FeatureData featureData, int targetVersion);

        void ConvertData(FeatureData featureData, int targetVersion, List<string> warnings);
    }
}
