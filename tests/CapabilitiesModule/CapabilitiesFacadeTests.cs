using System.Collections.Concurrent;
using CapabilitiesModule;
using CommLayerInterface;
using DeviceLayerInterface;
using Tests.DaliCommunicationModule;
using Xunit;

namespace Tests.CapabilitiesModule
{
    /// <summary>
    /// Reads the capabilities of the gear at short address 3 of the stand-in DALI bus. The value
    /// tables of the part are placeholders, so no bank version is taken and no feature is found:
    /// the read runs through and the properties are written from what it read.
    /// </summary>
    [Collection("CommunicationManager")]
    public class CapabilitiesFacadeTests : DaliBusTest
    {
        private readonly DeviceProperties _properties = new DeviceProperties
        {
            MinimumDimLevel = 5,
            SupportsOemWriteProtection = true
        };

        private StatusEventArgs Initialize(byte shortAddress, CapabilitiesMode mode)
        {
            Connect();
            Gear.MemoryBanks[0] = new byte[] { 0x02, 0x00, 0x00 };
            var facade = new CapabilitiesFacade(Device(shortAddress), _properties, Manager);
            var done = new BlockingCollection<StatusEventArgs>();
            facade.InitializationDone += (s, e) => done.Add(e);

            facade.Initialize(ReadWriteStatus.Online, mode);

            var result = Next(done);
            Assert.Empty(facade.Features);
            return result;
        }

        [Fact]
        public void AFirstReadEndsWellAndWritesEveryPropertyFromWhatWasRead()
        {
            var done = Initialize(3, CapabilitiesMode.FirstInit);

            Assert.True(done.Result);
            Assert.False(done.Cancelled);
            Assert.Null(_properties.MinimumDimLevel);
            Assert.Null(_properties.SupportsOemWriteProtection);
            Assert.Empty(_properties.AvailableInterfaces);
        }

        [Fact]
        public void AnOemWriteProtectionReadWritesOnlyThatProperty()
        {
            var done = Initialize(3, CapabilitiesMode.OemWriteProtection);

            Assert.True(done.Result);
            Assert.Null(_properties.SupportsOemWriteProtection);
            Assert.Equal(5, _properties.MinimumDimLevel);
            Assert.Null(_properties.AvailableInterfaces);
        }

        [Fact]
        public void AGearThatDoesNotAnswerEndsTheReadFailed()
        {
            var done = Initialize(9, CapabilitiesMode.FirstInit);

            Assert.False(done.Result);
            Assert.False(done.Cancelled);
            Assert.Equal(5, _properties.MinimumDimLevel);
        }
    }
}
