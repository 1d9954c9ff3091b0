using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using FeatureGenerics.ViewModel;
using WorkflowDataHandler;
using Xunit;

namespace Tests.WorkflowDataHandler
{
    public class ExporterTests : IDisposable
    {
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Export" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        internal static List<SerializedFeatureItemData> Features()
        {
            return new List<SerializedFeatureItemData>
            {
                new SerializedFeatureItemData("lumen_output", itemValues: new List<SerializedFeatureItemData>
                {
                    new SerializedFeatureItemData("fade_time", "5", "s"),
                    new SerializedFeatureItemData("_levels[]", itemValues: new List<SerializedFeatureItemData>
                    {
                        new SerializedFeatureItemData("low", "1", "%"),
                        new SerializedFeatureItemData("high", "9\0", "%")
                    })
                })
            };
        }

        [Fact]
        public void CsvKeepsNamesUnitsAndValuesInTheSameColumns()
        {
            var path = Path.Combine(_folder, "export");

            SerializedFeatureItemDataExporterFactory.CreateExpoter(FileFormat.CSV).Export(Features(), path);

            var rows = File.ReadAllLines(path + ".csv");
            Assert.Equal(new[] { "lumen_output,fade_time,lumen_output,low,lumen_output,high,", ",s,,%,,%,", ",5,,1,,9\0," }, rows);
        }

        [Fact]
        public void XmlWritesOneElementPerItem()
        {
            var path = Path.Combine(_folder, "export.xml");

            SerializedFeatureItemDataExporterFactory.CreateExpoter(FileFormat.XML).Export(Features(), path);

            var document = new XmlDocument();
            document.Load(path);
            Assert.Equal("<Commissioning><LumenOutput><FadeTime>5</FadeTime><GloballevelsList><Low>1</Low><High>9</High></GloballevelsList></LumenOutput></Commissioning>",
                document.DocumentElement.OuterXml);
        }

        [Fact]
        public void XmlRefusesAFolderAsTheTarget()
        {
            Assert.Throws<ArgumentException>(() => SerializedFeatureItemDataExporterFactory.CreateExpoter(FileFormat.XML).Export(Features(), _folder));
        }
    }
}
