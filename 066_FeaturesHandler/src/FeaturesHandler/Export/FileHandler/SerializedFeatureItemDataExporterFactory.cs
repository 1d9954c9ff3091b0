/*
 * Maps a FileFormat to a new exporter instance: Excel, Xml or a do-nothing exporter.
 */
using FeatureGenerics.ViewModel;

namespace FeaturesHandler.Export.FileHandler
{
    public static class SerializedFeatureItemDataExporterFactory
    {
        public static ISerializedFeatureItemDataExporter CreateExporter(FileFormat fileFormat)
        {
            ISerializedFeatureItemDataExporter serializedFeatureItemDataExporter = null;
            switch (fileFormat)
            {
                case FileFormat.Excel:
                    serializedFeatureItemDataExporter = new ExcelFeatureItemDataExporter();
                    break;
                case FileFormat.Xml:
                    serializedFeatureItemDataExporter = new XmlFeatureExporter();
                    break;
                case FileFormat.Null:
                    serializedFeatureItemDataExporter = new NullFeatureItemDataExporter();
                    break;
            }
            // Any other format leaves the variable unset, so callers receive null.
            return serializedFeatureItemDataExporter;
        }
    }
}
