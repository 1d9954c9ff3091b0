using System.Linq;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeaturesHandler;
using FeaturesHandler.DataHandler;
using FeaturesHandler.MasterFeatureHandler;
using FeaturesHandler.ViewModel;
using Utility;
using Xunit;

namespace Tests.FeaturesHandler
{
    /// <summary>
    /// Module temperature protection of outdoor drivers (bank 52074: enabled at 26, dim start at
    /// 27, dim stop at 28, dim level in half percents at 29, resistance at 32) and its lite form
    /// (bank 52998: enabled at 17), over the DALI stand-in.
    /// </summary>
    [Collection("CommunicationManager")]
    public class MtpTests : FeaturesHandlerBusTest
    {
        private const ushort OutdoorBank = 52074;
        private const ushort LiteBank = 52998;

        [Fact]
        public void WritesTheOutdoorProtectionAndReadsItBack()
        {
            Gear.MemoryBanks[OutdoorBank] = new byte[40];
            var written = new MTPOutdoorViewModel(FeatureSet.MtpOutdoor.FeatureId, "MTP");
            written.FeatureEnabled = true;
            written.Schedule.TempStartDim.Value = 80;
            written.Schedule.TempStopDim.Value = 120;
            written.Schedule.DimLevel.Value = 37;
            var read = new MTPOutdoorViewModel(FeatureSet.MtpOutdoor.FeatureId, "MTP");

            var wrote = Handle(Alone(new MtpOutdoorDataHandler(written), new DimmingConfigFeature(Manager), FeatureSet.MtpOutdoor), ReadWriteStatus.Write);
            var got = Handle(Alone(new MtpOutdoorDataHandler(read), new DimmingConfigFeature(Manager), FeatureSet.MtpOutdoor), ReadWriteStatus.Read);

            Assert.Equal(Success.OK, wrote.ResultEventArgs.Single().Success);
            Assert.Equal(Success.OK, got.ResultEventArgs.Single().Success);
            Assert.Equal(new byte[] { 1, 80, 120, 74 }, Gear.MemoryBanks[OutdoorBank].Skip(26).Take(4));
            Assert.Equal((true, 80, 120, 37), (read.FeatureEnabled, read.Schedule.TempStartDim.Value, read.Schedule.TempStopDim.Value, read.Schedule.DimLevel.Value));
        }

        [Fact]
        public void SwitchesTheLiteProtectionOnAndReadsItBack()
        {
            Gear.MemoryBanks[LiteBank] = new byte[24];
            var written = new MTPLiteViewModel(FeatureSet.MtpLite.FeatureId, "MTP lite") { FeatureEnabled = true };
            var read = new MTPLiteViewModel(FeatureSet.MtpLite.FeatureId, "MTP lite");

            var wrote = Handle(Alone(new MtpLiteDataHandler(written), new MtpLiteFeature(Manager), FeatureSet.MtpLite), ReadWriteStatus.Write);
            var got = Handle(Alone(new MtpLiteDataHandler(read), new MtpLiteFeature(Manager), FeatureSet.MtpLite), ReadWriteStatus.Read);

            Assert.Equal(Success.OK, wrote.ResultEventArgs.Single().Success);
            Assert.Equal(Success.OK, got.ResultEventArgs.Single().Success);
            Assert.Equal(1, Gear.MemoryBanks[LiteBank][17]);
            Assert.True(read.FeatureEnabled);
        }
    }
}
