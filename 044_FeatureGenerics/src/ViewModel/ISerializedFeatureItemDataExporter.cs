using System.Collections.Generic;

namespace FeatureGenerics.ViewModel
{
    /// <summary>
    /// Writes serialized feature items to a file; the feature engine's and the workflow's exporters
    /// implement it.
    /// </summary>
    public interface ISerializedFeatureItemDataExporter
    {
        void Export(List<SerializedFeatureItemData> serializedFeatureItemDatas, string exportFile);
    }

    /// <summary>
    /// The file formats an exporter is made for.
    /// </summary>
    public enum FileFormat
    {
        Null,
        Xml,
        XML = Xml,
        CSV,
        Excel
    }
}
