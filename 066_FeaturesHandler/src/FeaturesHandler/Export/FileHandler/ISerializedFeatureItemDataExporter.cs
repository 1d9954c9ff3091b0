using System.Collections.Generic;
using FeatureGenerics.ViewModel;

namespace FeaturesHandler.Export.FileHandler
{
    /// <summary>
    /// Writes the exported data of features to a file of one format
    /// (<see cref="SerializedFeatureItemDataExporterFactory"/>).
    /// </summary>
    public interface ISerializedFeatureItemDataExporter
    {
        void Export(List<SerializedFeatureItemData> serializedFeatureItemDatas, string exportFile);
    }
}
