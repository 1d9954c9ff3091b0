using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CommLayer;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using NetworkLayout;
using Xunit;

namespace Tests.CommLayer
{
    /// <summary>
    /// The DALI handler offers every capability, the NFC handler none.
    /// </summary>
    [Collection("CommunicationManager")]
    public class ProxyTests : IDisposable
    {
        private readonly ICommunicationManager _manager = CommunicationManager.Instance;
        private readonly CapableCommHandler _capable = new CapableCommHandler();
        private readonly NetworkNode _daliNode = new NetworkNode(ProtocolType.Dali);
        private readonly NetworkNode _nfcNode = new NetworkNode(ProtocolType.Nfc);

        public ProxyTests()
        {
            _manager.InitProtocol(CommType.DaliUsb, _capable);
            _manager.InitProtocol(CommType.Nfc, new PlainCommHandler());
            _manager.SwitchToProtocol(CommType.DaliUsb);
        }

        public void Dispose() => _manager.StopServices();

        private static T Next<T>(BlockingCollection<T> results)
        {
            Assert.True(results.TryTake(out T result, 5000), "no event");
            return result;
        }

        [Fact]
        public void AddressingProxyForwardsToTheHandlerAndReportsFailureWithoutIt()
        {
            var proxy = new AddressingProxy(_manager);
            var results = new List<bool>();
            proxy.AllAddressesReset += (s, e) => results.Add(e.Result);

            proxy.ResetAllAddresses(_daliNode);
            proxy.ResetAllAddresses(_nfcNode);

            Assert.Equal(new[] { true, false }, results);
        }

        [Fact]
        public void CommInitializationProxyPassesOnInitializationAndFinalizationDone()
        {
            var proxy = new CommInitializationProxy(_manager);
            var done = new BlockingCollection<string>();
            proxy.CommInitializationDone += (s, e) => done.Add("init " + e.Result);
            proxy.CommFinalizationDone += (s, e) => done.Add("final " + e.Result);

            proxy.InitializeCommunication(_daliNode, ReadWriteStatus.Read);
            Assert.Equal("init True", Next(done));
            proxy.FinalizeCommunication(_daliNode);
            Assert.Equal("final True", Next(done));
            proxy.InitializeCommunication(_nfcNode, ReadWriteStatus.Write);
            Assert.Equal("init False", Next(done));

            Assert.Contains("Initialize " + (int)ReadWriteStatus.Read, _capable.Calls);
            Assert.True(proxy.InitializationRequired(_daliNode));
            Assert.False(proxy.InitializationRequired(_nfcNode));
        }

        [Fact]
        public void CommissionProxyCommissionsOnTheCurrentHandlerAndRelaysTheResult()
        {
            var proxy = new CommissionProxy(_manager);
            CommissioningResultEventArgs result = null;
            proxy.CommissioningDone += (s, e) => result = e;

            Assert.True(proxy.CommissionAllDevices());
            Assert.True(_capable.Called.Wait(5000));
            _capable.RaiseCommissioningDone(new List<byte> { 1, 2 });

            Assert.Equal(new byte[] { 1, 2 }, result.CommissionedDevices);
            _manager.SwitchToProtocol(CommType.Nfc);
            Assert.False(new CommissionProxy(_manager).CommissionAllDevices());
        }

        [Fact]
        public void CommunicationInterfaceProxySwitchesOnThePowerOfAnInterfaceThatHasIt()
        {
            var proxy = new CommunicationInterfaceProxy(_manager);

            proxy.EnablePowerSupply(_daliNode);
            proxy.EnablePowerSupply(_nfcNode);

            Assert.Equal(new[] { "Power True" }, _capable.Calls);
        }

        [Fact]
        public void DaliDiscoverProxyRelaysTheScanResultOrReportsAFailedScan()
        {
            var done = new BlockingCollection<ScanByShortAddressEventArgs>();
            var proxy = new DaliDiscoverProxy(_manager);
            proxy.ScanByShortAddressDone += (s, e) => done.Add(e);

            proxy.ScanByShortAddress();
            var found = Next(done);
            _manager.SwitchToProtocol(CommType.Nfc);
            var withoutDiscover = new DaliDiscoverProxy(_manager);
            withoutDiscover.ScanByShortAddressDone += (s, e) => done.Add(e);
            withoutDiscover.ScanByShortAddress();

            Assert.True(found.Success);
            Assert.Equal(NumberOfDevices.One, found.DiscoveredDevices.DevicesByShortAddress[3]);
            Assert.False(Next(done).Success);
        }

        [Fact]
        public void DiscoverProxyRelaysTheDiscoveryOrReportsItNotAvailable()
        {
            var done = new BlockingCollection<Status>();
            var proxy = new DiscoverProxy(_manager);
            proxy.DiscoveryDone += (s, e) => done.Add(e.Status);

            proxy.Discover(_daliNode);
            Assert.Equal(Status.SUCCESS, Next(done));
            _manager.SwitchToProtocol(CommType.Nfc);
            var withoutDiscover = new DiscoverProxy(_manager);
            withoutDiscover.DiscoveryDone += (s, e) => done.Add(e.Status);
            withoutDiscover.Discover(_nfcNode);

            Assert.Equal(Status.NotAvailable, Next(done));
        }

        [Fact]
        public void DirtyBytesProxyHandsTheBanksToTheHandlerOrReportsAnError()
        {
            var proxy = new DirtyBytesProxy(_manager);

            Assert.True(proxy.DirtyBytesSupported(_daliNode));
            Assert.Equal(Result.Success, proxy.SetMemorybanksToWrite(_daliNode, new List<ushort> { 5, 6 }, new List<ushort>()));
            Assert.False(proxy.DirtyBytesSupported(_nfcNode));
            Assert.Equal(Result.Error, proxy.SetMemorybanksToWrite(_nfcNode, new List<ushort> { 5 }, new List<ushort>()));
            Assert.Equal(new[] { "Dirty 5,6" }, _capable.Calls);
        }

        [Fact]
        public void NodePropertiesProxyReadsThroughTheHandlerOrRefuses()
        {
            var proxy = new NodePropertiesProxy(_manager);
            int changed = 0;
            proxy.NodePropertiesChanged += (s, e) => changed++;

            proxy.ReadNodeProperties(_daliNode);

            Assert.Equal(1, changed);
            Assert.Equal("chip", proxy.GetUniqueChipId(_daliNode));
            Assert.False(proxy.SupportsPropertyReading(_nfcNode));
            Assert.Throws<InvalidOperationException>(() => proxy.ReadNodeProperties(_nfcNode));
        }
    }
}
