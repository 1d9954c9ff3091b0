using System;
using System.IO;
using System.Xml.Linq;
using FeatureGenerics.ViewModel;
using FeaturesHandler.Export.FileHandler;
using Xunit;
using Lanralin = FeatureLanralin.FeatureLanralin;

namespace Tests.FeaturesHandler
{
    /// <summary>
    /// The readable export of a feature's values to a file.
    /// </summary>
    public class ExportTests : IDisposable
    {
        private readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            foreach (var file in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(_path) + "*"))
                File.Delete(file);
        }

        private static FeatureViewModel Lanralin() => new Lanralin().GetViewModel(1);

        [Fact]
        public void ExportsTheValuesOfAFeatureToAnXmlFile()
        {
            var file = _path + ".xml";

            SerializedFeatureItemDataExporterFactory.CreateExporter(FileFormat.Xml).Export(Lanralin().Serialize(), file);

            var root = XDocument.Load(file).Root;
            Assert.Equal(global::Languages.Properties.Resources.XMLTAG_ACTILUME, root.Name.LocalName);
            Assert.NotNull(root.Element(global::Utility.FeatureSet.Lanralin.ShortName.Replace(" ", string.Empty)));
        }

        [Fact]
        public void ExportsTheValuesOfAFeatureToAnExcelFile()
        {
            SerializedFeatureItemDataExporterFactory.CreateExporter(FileFormat.Excel).Export(Lanralin().Serialize(), _path + ".xlsx");

            Assert.NotEmpty(Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(_path) + "*"));
        }
    }
}
