using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using FeaturesHandler;
using NetworkLayout;
using Utility;
using Xunit;

namespace Tests.FeaturesHandler
{
    /// <summary>
    /// Verifying a configuring session: the facade looks for the record with the session's time
    /// stamp in bank 0x6433 (records at 0x12, 0x4E and 0x23: programmer id, interface id, five
    /// bytes of user id, two of version, three of time stamp) and compares it with the session.
    /// </summary>
    [Collection("CommunicationManager")]
    public class TraceabilityTests : FeaturesHandlerBusTest
    {
        private const ushort TraceabilityBank = 0x6433;
        private const int TimeStamp = 0x010203;
        private static readonly SimpleVersion Version = new SimpleVersion(2, 5, 3, 1);

        public TraceabilityTests()
        {
            // Record 1 at 0x4E holds the session: programmer 3, interface 7, user 0x0102030405,
            // version 2.5.3.1 packed as 0x22 0x99.
            var bank = new byte[0x60];
            new byte[] { 3, 7, 1, 2, 3, 4, 5, 0x22, 0x99, 0x01, 0x02, 0x03 }.CopyTo(bank, 0x4E);
            Gear.MemoryBanks[TraceabilityBank] = bank;
        }

        private bool Verify(long userId)
        {
            var facade = new TraceabilityFacade(new LocalConnection(Manager));
            var verified = new BlockingCollection<bool>();
            facade.SessionDataVerified += (s, e) => verified.Add(e.Success);
            facade.VerifySession(3, 7, userId, Version, TimeStamp, Node, false);
            return Next(verified);
        }

        [Fact]
        public void VerifiesTheSessionInTheRecordWithItsTimeStamp()
        {
            Assert.True(Verify(0x0102030405));
        }

        [Fact]
        public void RefusesASessionWhoseRecordHoldsAnotherUser()
        {
            Assert.False(Verify(0x0102030406));
        }

        [Fact]
        public void RefusesASessionWithoutARecord()
        {
            Gear.MemoryBanks[TraceabilityBank][0x4E + 11] = 0x04;

            Assert.False(Verify(0x0102030405));
        }

        /// <summary>
        /// The DALI stand-in seen as the locally connected device, the only connection the facade
        /// takes.
        /// </summary>
        private sealed class LocalConnection : ICommunicationManager
        {
            private readonly ICommunicationManager _manager;

            public LocalConnection(ICommunicationManager manager) => _manager = manager;

            public event EventHandler CommunicationTypeChanged { add { } remove { } }

            public CommType CurrentCommType => CommType.Local;
            public DataCollector Collector => _manager.Collector;
            public ICommunicationLayer GetCurrentCommunicationLayer => _manager.GetCurrentCommunicationLayer;
            public List<CommType> GetConnectedInterfaces() => _manager.GetConnectedInterfaces();
            public ICommunicationLayer SwitchToProtocol(CommType protocolType) => _manager.SwitchToProtocol(protocolType);
            public ICommHandler GetCommunicationHandler(CommType type) => _manager.GetCommunicationHandler(type);
            public ICommHandler GetCommunicationHandler(ProtocolType type) => _manager.GetCommunicationHandler(type);
            public Tuple<CommType, string, string> GetConnectionSettings(Tuple<CommType, string, string> settingsFileInfo) => _manager.GetConnectionSettings(settingsFileInfo);
            public void InitProtocol(CommType protocolType, ICommHandler handler, byte? customRootAddress = null) => _manager.InitProtocol(protocolType, handler, customRootAddress);
            public void StopServices() => _manager.StopServices();
            public global::NetworkLayout.NetworkLayout GetNetworkLayout(CommType type) => _manager.GetNetworkLayout(type);
            public bool IsRunningESPProtocol() => _manager.IsRunningESPProtocol();
            public Commands GetCommands(CommType type) => _manager.GetCommands(type);
            public void AbortCommunication(bool abort) => _manager.AbortCommunication(abort);

            public void DataContainerRead(NetworkNode node, ushort dc, byte addr, byte numberOffBytes, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler = null) =>
                _manager.DataContainerRead(node, dc, addr, numberOffBytes, dataChangedHandler, transactionIdHandler);

            public void DataContainerRead(NetworkNode node, ushort dc, byte addr, byte numberOffBytes, DateTime sendTime, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler) =>
                _manager.DataContainerRead(node, dc, addr, numberOffBytes, sendTime, dataChangedHandler, transactionIdHandler);

            public void DataContainerWrite(NetworkNode node, ushort dc, byte addr, byte[] data, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler) =>
                _manager.DataContainerWrite(node, dc, addr, data, dataChangedHandler, transactionIdHandler);

            public void DataContainerWrite(NetworkNode node, ushort dc, byte addr, byte[] data, DateTime sendTime, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler) =>
                _manager.DataContainerWrite(node, dc, addr, data, sendTime, dataChangedHandler, transactionIdHandler);

            public void CmdRead(NetworkNode node, int[] cmdId, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler) =>
                _manager.CmdRead(node, cmdId, dataChangedHandler, transactionIdHandler);

            public void CmdRead(NetworkNode node, int[] cmdId, DateTime sendTime, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler) =>
                _manager.CmdRead(node, cmdId, sendTime, dataChangedHandler, transactionIdHandler);

            public void CmdWrite(NetworkNode node, int[] cmdId, byte[] data, DataCollector.DataChangedHandler dataChangedHandler = null, TransactionIdCallback transactionIdHandler = null) =>
                _manager.CmdWrite(node, cmdId, data, dataChangedHandler, transactionIdHandler);

            public void CmdWrite(NetworkNode node, int[] cmdId, byte[] data, DateTime sendTime, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler) =>
                _manager.CmdWrite(node, cmdId, data, sendTime, dataChangedHandler, transactionIdHandler);
        }
    }
}
