using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using IOLab.DaliBuster2Driver;
using Xunit;

namespace Tests.DaliCommunicationModule
{
    [Collection("CommunicationManager")]
    public class DiscoveryTests : DaliBusTest
    {
        [Fact]
        public void ScanByShortAddressTellsSingleFromSeveralDevices()
        {
            Bus.Add(new ControlGear { ShortAddress = 5, RandomAddress = 0x010101 });
            Bus.Add(new ControlGear { ShortAddress = 5, RandomAddress = 0x020202 });
            Connect();
            var proxy = new DaliDiscoverProxy(Manager);
            var done = new BlockingCollection<ScanByShortAddressEventArgs>();
            proxy.ScanByShortAddressDone += (s, e) => done.Add(e);

            proxy.ScanByShortAddress();
            var scan = Next(done);

            Assert.True(scan.Success);
            Assert.Equal(new byte[] { 3, 5 }, scan.DiscoveredDevices.DevicesByShortAddress.Keys.OrderBy(k => k));
            Assert.Equal(NumberOfDevices.One, scan.DiscoveredDevices.DevicesByShortAddress[3]);
            Assert.Equal(NumberOfDevices.Multiple, scan.DiscoveredDevices.DevicesByShortAddress[5]);
            Assert.Equal(NumberOfDevices.None, scan.DiscoveredDevices.UncommissionedDevices);
        }

        [Fact]
        public void ScanByRandomAddressCommissionsTheDevicesWithoutShortAddress()
        {
            var first = Bus.Add(new ControlGear { RandomAddress = 0x400000 });
            var second = Bus.Add(new ControlGear { RandomAddress = 0x800000 });
            Connect();
            var proxy = new DaliDiscoverProxy(Manager);
            var done = new BlockingCollection<ScanByRandomAddressAndCommissionEventArgs>();
            proxy.ScanByRandomAddressAndCommissionDone += (s, e) => done.Add(e);

            proxy.ScanByRandomAddressAndCommission();
            var scan = Next(done);

            Assert.True(scan.Success);
            Assert.Equal(new byte[] { 0, 1, 3 }, scan.ShortAddresses.Keys.OrderBy(k => k));
            Assert.False(scan.ShortAddresses[3]);
            Assert.True(scan.ShortAddresses[0] && scan.ShortAddresses[1]);
            Assert.Equal(new byte[] { 0, 1 }, new[] { first.ShortAddress, second.ShortAddress }.OrderBy(a => a));
        }

        /// <summary>
        /// Without a connection each run ends at once; repeated, so that a report lost to a run
        /// ending before the proxy listens would show.
        /// </summary>
        [Fact]
        public void ACommissionRunThatEndsAtOnceStillReportsDone()
        {
            var proxy = new CommissionProxy(Manager);
            var done = new BlockingCollection<CommissioningResultEventArgs>();
            proxy.CommissioningDone += (s, e) => done.Add(e);

            for (var i = 0; i < 20; i++)
            {
                Assert.True(i % 2 == 0 ? proxy.CommissionSingleDevice() : proxy.CommissionAllDevices());
                Assert.Empty(Next(done).CommissionedDevices);
            }
        }

        /// <summary>
        /// A run clears the abort asked for during it before it reports, so a run started as soon
        /// as the report comes, while the reporting thread still waits, is not cancelled.
        /// </summary>
        [Fact]
        public void ACommissionRunAbortedReportsItsAddressesAndTheNextRunWorks()
        {
            Bus.Add(new ControlGear { ShortAddress = 5 });
            Connect();
            var proxy = new CommissionProxy(Manager);
            var done = new BlockingCollection<CommissioningResultEventArgs>();
            var reports = 0;
            proxy.CommissioningDone += (s, e) =>
            {
                done.Add(e);
                if (Interlocked.Increment(ref reports) == 1 && proxy.CommissionAllDevices())
                    SpinWait.SpinUntil(() => Volatile.Read(ref reports) == 2, 10000);
            };
            proxy.AbortCommissioning();
            Assert.True(proxy.CommissionAllDevices());

            foreach (var status in new[] { CommissioningStatus.Canceled, CommissioningStatus.OK })
            {
                var result = Next(done);
                Assert.Equal(status, result.ResultStatus);
                Assert.Equal(new byte[] { 0, 1 }, result.CommissionedDevices.OrderBy(a => a));
            }
        }

        [Fact]
        public void ResettingAllAddressesLeavesNoDeviceWithAShortAddress()
        {
            Bus.Add(new ControlGear { ShortAddress = 7 });
            Connect();
            var proxy = new AddressingProxy(Manager);
            var done = new BlockingCollection<bool>();
            proxy.AllAddressesReset += (s, e) => done.Add(e.Result);

            proxy.ResetAllAddresses(Manager.GetNetworkLayout(CommType.DaliUsb).Root);

            Assert.True(Next(done));
            Assert.All(Bus.Gear, g => Assert.Equal(255, g.ShortAddress));
        }
    }
}
