using FeatureGenerics.ViewModel;
using System.Linq;

namespace WorkflowDataHandler
{
    /// <summary>
    /// Factory pattern: A factory pattern is build to abstract which type of exporter to use from
    /// the client code and thereby removing the tight coupling with which exporter to be used.
    /// </summary>
    public static class SerializedFeatureItemDataExporterFactory
    {
        /// <summary>
        /// Returns null for any format other than CSV or XML, so callers must check before use.
        /// </summary>
        public static ISerializedFeatureItemDataExporter CreateExpoter(FileFormat fileFormat)
        {
            ISerializedFeatureItemDataExporter serializedFeatureItemDataExporter = null;

            if(fileFormat == FileFormat.CSV)
            {
                serializedFeatureItemDataExporter = new SerializedFeatureItemDataCsvExporter();
            }
            else if(fileFormat == FileFormat.XML)
            {
                serializedFeatureItemDataExporter = new SerializedFeatureItemDataXmlExporter();
            }

            return serializedFeatureItemDataExporter;
        }
    }
}
