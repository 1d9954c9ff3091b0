/*
 * Exporter that accepts the usual arguments but writes nothing at all.
 */
using System.Collections.Generic;
using FeatureGenerics.ViewModel;
using FeaturesHandler.Export.FileHandler;

internal class NullFeatureItemDataExporter : ISerializedFeatureItemDataExporter
{
    public void Export(List<SerializedFeatureItemData> serializedFeatureItemDatas, string exportFile)
    {
    }
}
