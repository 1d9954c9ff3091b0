using System.Collections.Concurrent;
using System.Linq;
using CommLayerInterface;
using DeviceLayerInterface;
using Xunit;

namespace Tests.DevLayer
{
    [Collection("CommunicationManager")]
    public class CommunicationTests : DevLayerTest
    {
        private static (bool Initialized, bool Finalized) OpenAndClose(IDevice device)
        {
            var done = new BlockingCollection<StatusEventArgs>();
            device.CommInitializationDone += (s, e) => done.Add(e);
            device.CommFinalizationDone += (s, e) => done.Add(e);
            device.InitializeCommunication(ReadWriteStatus.Read);
            var initialized = Next(done).Result;
            device.FinalizeCommunication();
            return (initialized, Next(done).Result);
        }

        [Fact]
        public void OpensAndClosesCommunicationOnADaliDeviceWithItsAccessLevel()
        {
            AddNode(3, CatalogueName);
            var device = LoadDevices().Single();
            var accessLevels = Gear.MemoryBanks[0x9001];

            var initialized = new BlockingCollection<byte>();
            device.CommInitializationDone += (s, e) => initialized.Add(accessLevels[0]);

            Assert.Equal((true, true), OpenAndClose(device));
            Assert.Equal(1, Next(initialized));
            Assert.Equal(0, accessLevels[0]);
        }

        [Fact]
        public void OpensAndClosesCommunicationOnAnNfcDevice()
        {
            UseNfc();
            AddNode(0, "Tag");
            var device = LoadDevices().Single();

            Assert.Equal((true, true), OpenAndClose(device));
        }
    }
}
