using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using CommLayerInterface;
using WorkflowDataHandler;
using Xunit;

namespace Tests.WorkflowDataHandler
{
    public class DataLoggingTests
    {
        [Fact]
        public void WritesTheLogEntryWithTheExportedFeatures()
        {
            var features = new SerializedFeatureItemDataXmlExporter().Export(ExporterTests.Features());
            var log = new Datalogging { Version = 2 };
            log.Device.DeviceInfo.DeviceName = "Driver";
            log.Device.Features = features.Cast<XmlNode>().ToArray();
            log.Device.ConfigurationData.ConfigurationResult = ConfigurationResult.Failure;
            log.Device.ConfigurationData.Protocol = CommType.PLC_NFC;
            log.Device.ConfigurationData.WorkflowConfiguration = new DataloggingWorkflowConfiguration { Verify = "true" };

            var writer = new StringWriter();
            new XmlSerializer(typeof(Datalogging)).Serialize(writer, log);

            var root = XElement.Parse(writer.ToString());
            Assert.Equal("2", (string)root.Attribute("Version"));
            var device = root.Element("Device");
            Assert.Equal("Driver", (string)device.Element("DeviceInfo").Element("DeviceName"));
            Assert.Equal("5", (string)device.Element("Features").Element("Feature").Element("LumenOutput").Element("FadeTime"));
            var data = device.Element("ConfigurationData");
            Assert.Equal("Failure", (string)data.Element("ConfigurationResult"));
            Assert.Equal(CommType.PLC_NFC.ToString(), (string)data.Element("Protocol"));
            Assert.Equal("true", (string)data.Element("WorkflowConfiguration").Element("Verify"));
        }
    }
}
