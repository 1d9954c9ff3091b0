using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using ActivitiesInterface;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;
using NetworkLayout;
using Tests.FeaturesHandler;
using Utility;
using WorkflowActivities.Storage;
using WorkflowActivities.Workflow;
using WorkflowDataHandler;
using Xunit;

namespace Tests.WorkflowActivities
{
    /// <summary>
    /// The steps that write down the device just configured: its data logging file, the CalmeVio
    /// input and the view models for the CityTouch client.
    /// </summary>
    [Collection("CommunicationManager")]
    public class DataLoggingTests : FeaturesHandlerBusTest, IDisposable
    {
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Log" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly WorkflowStorage _storage = new WorkflowStorage { DataLoggingEnabled = true, FileLocation = "features.xml" };
        private readonly IFeatureInfo _lanralin;

        public DataLoggingTests()
        {
            _storage.DataLoggingFolder = _folder;
            _storage.WorkflowConfiguration.CalmeVioEnabled = true;
            _storage.WorkflowConfiguration.CalmeVioOutputLocation = _folder;
            Node.NodeInfo = new DaliNodeInfo { DeviceIdentifier = "D1" };
            var device = new TestDevice(Node, new FeatureSettings(FeatureSet.Lanralin.FeatureId, 1, null));
            _storage.ReadDevice = _storage.WriteDevice = device;
            _lanralin = LanralinFeature();
            var handler = new MasterFeatureHandlerBase();
            handler.AddFeatureInfo(_lanralin);
            _storage.DeviceFeatures[device] = new LinkedList<IMasterFeatureHandler>(new[] { handler });
        }

        public new void Dispose()
        {
            base.Dispose();
            Directory.Delete(_folder, true);
        }

        [Theory]
        [InlineData(false, ConfigurationResult.Success)]
        [InlineData(true, ConfigurationResult.Failure)]
        public void LogsTheDeviceWithTheResultOfItsConfiguration(bool earlierStepFailed, ConfigurationResult result)
        {
            _storage.EarlierActivityFailed = earlierStepFailed;

            Assert.IsType<SuccessPurpose>(ActivityRun.Run(new DataLoggingActivity(_storage, false)));

            var file = Assert.Single(Directory.GetFiles(_folder));
            Assert.StartsWith("D1_", Path.GetFileName(file));
            Datalogging log;
            using (var stream = File.OpenRead(file))
                log = (Datalogging)new XmlSerializer(typeof(Datalogging)).Deserialize(stream);
            Assert.Equal("D1", log.Device.DeviceInfo.DeviceIdentifier);
            Assert.Equal(result, log.Device.ConfigurationData.ConfigurationResult);
            Assert.Equal("features.xml", log.Device.ConfigurationData.FeatureFileLocation);
            Assert.Contains(log.Device.Features, feature => feature.OuterXml.Contains(FeatureSet.Lanralin.ShortName));
        }

        [Fact]
        public void ExportsTheCalmeVioInputOfTheDevice()
        {
            Assert.IsType<SuccessPurpose>(ActivityRun.Run(new CalmeVioInputExporterActivity(_storage, false)));

            var input = XDocument.Load(Path.Combine(_folder, "D1.xml"));
            Assert.NotEmpty(input.Root.Elements());
        }

        [Fact]
        public void SerializesTheViewModelsForTheCityTouchClient()
        {
            Assert.IsType<SuccessPurpose>(ActivityRun.Run(new CityTouchClientSerializeViewmodelsActivity(_storage, false)));

            Assert.Equal(_lanralin.ViewModel.Serialize()[0].ItemName, Assert.Single(_storage.CityTouchClientViewModelData).ItemName);
        }

        [Fact]
        public void StepsSwitchedOffPassWithoutWriting()
        {
            _storage.DataLoggingEnabled = false;
            _storage.WorkflowConfiguration.CalmeVioEnabled = false;

            Assert.IsType<SuccessPurpose>(ActivityRun.Run(new DataLoggingActivity(_storage, false)));
            Assert.IsType<SuccessPurpose>(ActivityRun.Run(new CalmeVioInputExporterActivity(_storage, false)));
            Assert.Empty(Directory.GetFiles(_folder));
        }

        public static IEnumerable<object[]> Failures()
        {
            yield return new object[] { "no data logging folder", (Func<WorkflowStorage, Activity>)(s => { s.DataLoggingFolder = null; return new DataLoggingActivity(s, false); }) };
            yield return new object[] { "data logging folder is a file", (Func<WorkflowStorage, Activity>)(s => { s.DataLoggingFolder = Path.Combine(s.DataLoggingFolder, "file"); File.WriteAllText(s.DataLoggingFolder, ""); return new DataLoggingActivity(s, false); }) };
            yield return new object[] { "no CalmeVio folder", (Func<WorkflowStorage, Activity>)(s => { s.WorkflowConfiguration.CalmeVioOutputLocation += "missing"; return new CalmeVioInputExporterActivity(s, false); }) };
            yield return new object[] { "a view model that cannot be serialized", (Func<WorkflowStorage, Activity>)(s => { s.DeviceFeatures.Values.First().First.Value.FeatureInfos[0].ViewModel.Parameters["broken"] = null; return new CityTouchClientSerializeViewmodelsActivity(s, false); }) };
        }

        [Theory]
        [MemberData(nameof(Failures))]
        public void FailsWhereTheDeviceCannotBeWrittenDown(string reason, Func<WorkflowStorage, Activity> step)
        {
            Assert.IsType<FailurePurpose>(ActivityRun.Run(step(_storage)));

            Assert.Equal(ExitCode.Failure, _storage.LastExitCode);
            Assert.False(string.IsNullOrEmpty(_storage.GuiMessage), reason);
        }
    }
}
