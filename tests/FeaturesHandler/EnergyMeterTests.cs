using System.Linq;
using CommLayerInterface;
using FeatureGenerics;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;
using FeaturesHandler.ViewModel;
using Utility;
using Xunit;

namespace Tests.FeaturesHandler
{
    /// <summary>
    /// The energy meter of a driver whose counters live in bank 51203 and whose commands go to the
    /// command entry of bank 51202 (eight data bytes from 4, the command at 12, its checksum at 13).
    /// </summary>
    [Collection("CommunicationManager")]
    public class EnergyMeterTests : FeaturesHandlerBusTest
    {
        private const ushort CommandEntry = 51202;
        private const byte ResetCommand = 4;

        [Fact]
        public void ResetsTheConsumedEnergyWhenTheDeviceAsksForAutomaticReset()
        {
            Gear.MemoryBanks[CommandEntry] = new byte[16];
            Gear.MemoryBanks[51203] = new byte[16];
            var model = new EnergyMeterViewModel(FeatureSet.EnergyMeter.FeatureId, "Energy", 1) { AutoResetEnergy = true };
            model.Energy.Value = 1234;
            var master = Alone(new EnergyMeterFeature(model, 1), new EnergyConsumedFeature(Manager), FeatureSet.EnergyMeter);

            Assert.Equal(Success.OK, Handle(master, ReadWriteStatus.Write).ResultEventArgs.Single().Success);

            Assert.Equal(new byte[] { 0, ResetCommand, unchecked((byte)-ResetCommand) }, Gear.MemoryBanks[CommandEntry].Skip(11).Take(3));
            Assert.Equal(0UL, model.Energy.Value);
        }
    }
}
