using System.Linq;
using FeatureClo;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using Tests.Features;
using Xunit;

namespace Tests.FeatureClo
{
    /// <summary>
    /// CLO-Lite on a driver that keeps its schedule in memory bank 0x6404: the enable flag at 4 and
    /// 16 scenes of (steps of 1000 hours, dim level) from 5.
    /// </summary>
    [Collection("CommunicationManager")]
    public class CloLiteTests : FeatureBusTest
    {
        private const ushort Bank = 0x6404;
        private readonly IFeaturePlugin _plugin = new FeatureCloLite();

        private void DriverHolds(params (int hours, int level)[] scenes)
        {
            var image = new byte[37];
            for (int i = 0; i < 16; i++)
            {
                var (hours, level) = scenes[i < scenes.Length ? i : scenes.Length - 1];
                (image[5 + 2 * i], image[6 + 2 * i]) = ((byte)(hours / 1000), (byte)level);
            }
            Gear.MemoryBanks[Bank] = image;
        }

        [Fact]
        public void ReadsTheHoursAndInitialLevelOfTheLineTheDriverHolds()
        {
            var model = (CloLiteViewModelData)_plugin.GetViewModel(1);
            model.MaximumWorkingHours.Value = 48000;
            model.InitialPowerLevel.Value = 60;
            DriverHolds(model.GenerateSchedule().Parameters.Select(s => (s.WorkingHours.Value, s.DimLevel.Value)).ToArray());
            var read = (CloLiteViewModelData)Read(Handler(_plugin, "CloLite"));

            Assert.Equal(48000, read.MaximumWorkingHours.Value);
            Assert.Equal(60, read.InitialPowerLevel.Value);
            Assert.Equal(ParameterStatus.Normal, read.InitialPowerLevel.Status);
        }

        [Fact]
        public void MarksBothValuesWhenTheDriverHoldsNoLine()
        {
            DriverHolds((0, 60), (10000, 90), (20000, 70));
            var read = (CloLiteViewModelData)Read(Handler(_plugin, "CloLite"));

            Assert.Equal(ParameterStatus.Error, read.MaximumWorkingHours.Status);
            Assert.Equal(ParameterStatus.Error, read.InitialPowerLevel.Status);
        }

        [Fact]
        public void SavesAndLoadsEnableHoursAndInitialLevel()
        {
            var model = (CloLiteViewModelData)_plugin.GetViewModel(1);
            model.HasEnabled = true;
            model.FeatureEnabled = true;
            model.MaximumWorkingHours.Value = 50000;
            model.InitialPowerLevel.Value = 70;
            var file = (IFileDataHandler)_plugin.GetDataHandler(model);

            var loaded = (CloLiteViewModelData)file.SetFeatureData(file.GetFeatureData(true), true, true);

            Assert.True(loaded.FeatureEnabled);
            Assert.Equal(50000, loaded.MaximumWorkingHours.Value);
            Assert.Equal(70, loaded.InitialPowerLevel.Value);
        }
    }
}
