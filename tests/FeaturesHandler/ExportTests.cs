using System;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using DeviceLayerInterface;
using FeatureGenerics.ViewModel;
using FeaturesHandler.Export;
using FeaturesHandler.Export.Feature;
using FeaturesHandler.Export.FileHandler;
using NetworkLayout;
using Utility;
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

    /// <summary>
    /// The export of the features of the connected devices, one device after the other.
    /// </summary>
    [Collection("CommunicationManager")]
    public class FeatureExportTests : FeaturesHandlerBusTest
    {
        [Fact]
        public void ExportsTheDevicesAfterOneWithoutExportableFeatures()
        {
            var viewModel = new ExportViewModel();
            var handler = new ExportFeatureHandler(viewModel, ApplicationProfile.LightDesigner, null);
            // A driver that reports write protection errors offers no feature to export.
            for (var i = 0; i < 2; i++)
                handler.AddDevice(new TestDevice(new DeviceNode(ProtocolType.Dali))
                    { AnswersInitialization = true, DeviceProperties = new DeviceProperties { SupportsWriteProtectionError = true } });
            var finished = new ManualResetEventSlim();
            handler.ActionFinished += (s, e) => finished.Set();

            handler.Export(null);

            Assert.True(finished.Wait(10000));
            Assert.All(viewModel.Devices, d => Assert.Equal(ExportProcessState.Done, d.ExportState));
        }

        [Fact]
        public void AnExportWithNoDeviceSelectedReportsThatItIsFinished()
        {
            var handler = new ExportFeatureHandler(new ExportViewModel(), ApplicationProfile.LightDesigner, null);
            var finished = new ManualResetEventSlim();
            handler.ActionFinished += (s, e) => finished.Set();

            handler.Export(null);

            Assert.True(finished.Wait(10000));
            Assert.False(handler.IsExporting);
        }
    }
}
