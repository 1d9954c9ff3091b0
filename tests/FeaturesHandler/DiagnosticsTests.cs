using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using FeatureDiagnostics;
using FeatureGenerics;
using FeaturesHandler;
using FeaturesHandler.DataHandler.Diagnostics;
using FeaturesHandler.Export;
using FeaturesHandler.Export.Diagnostics;
using FeaturesHandler.MasterFeatureHandler;
using Utility;
using Utility.Constants;
using Xunit;

namespace Tests.FeaturesHandler
{
    /// <summary>
    /// The diagnostics tab: every diagnostics feature of the driver read and merged into one view
    /// model. The motor controller keeps seven big-endian counters in bank 50949 from offset 4.
    /// </summary>
    [Collection("CommunicationManager")]
    public class DiagnosticsTests : FeaturesHandlerBusTest
    {
        [Fact]
        public void ReadsTheDiagnosticsOfTheDriverIntoOneViewModelOrderedByName()
        {
            Gear.MemoryBanks[50949] = new byte[4].Concat(Enumerable.Range(1, 7).SelectMany(i => new byte[] { 0, 0, 1, (byte)i })).ToArray();
            var plugin = new global::FeatureDiagnostics.FeatureDiagnostics();
            var viewModel = (DiagnosticsViewModel)plugin.GetViewModel(1, FeatureSet.DiagnosticsMotorController.FeatureId, "Motor controller");
            var handler = plugin.GetDataHandler(viewModel);
            var wrapper = new DiagnosticsMasterFeatureHandlerWrapper(Alone(handler, plugin.GetScript(Script.DiagnosticsMotorController, Manager), FeatureSet.Diagnostics));
            var done = new BlockingCollection<ResultEventArgs>();
            wrapper.ReadDone += (s, e) => done.Add(e);

            wrapper.ReadConfiguration();

            Assert.Equal(Success.OK, Next(done).Success);
            var values = wrapper.DiagnosticsViewModel.Values;
            Assert.Equal(7, values.Count);
            Assert.Equal(values.Select(v => v.DisplayName).OrderBy(n => n), values.Select(v => v.DisplayName));
            Assert.Contains(0x107u, wrapper.DiagnosticsViewModel.TimeDiagnosticsValues.Select(v => v.DriverValue));
        }

        [Fact]
        public void ADiagnosticsExportStartedAlreadyCancelledReportsThatItIsFinished()
        {
            var viewModel = new ExportViewModel();
            viewModel.AddSelectedDevice(new ExportDevice(new TestDevice(Node)) { Selected = true });
            var handler = new ExportDiagnosticsHandler(viewModel, null, ApplicationProfile.LightDesigner);
            var finished = new ManualResetEventSlim();
            handler.ActionFinished += (s, e) => finished.Set();

            handler.Export(null, new global::Utility.Types.CancellationToken { IsCancellationRequested = true });

            Assert.True(finished.Wait(10000));
            Assert.False(handler.IsExporting);
        }
    }
}
