using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Tests.CommLayer;
using Xunit;

namespace Tests.FeatureGenerics
{
    [Collection("CommunicationManager")]
    public class FeatureScriptTests : IDisposable
    {
        private const ushort Bank = 0xC9;

        /// <summary>
        /// A feature's script as the feature parts write them: one table per item, filled from
        /// the replies, and writes through a command entry and a command.
        /// </summary>
        private sealed class LevelScript : FeatureScript
        {
            public LevelScript(ICommunicationManager commManager) : base(commManager)
            {
                var table = new DataTable("Level");
                table.Columns.Add("Value", typeof(byte));
                FeatureData.Add("Level", table);
            }

            public override List<ushort> UsedMemoryBanks() => new List<ushort> { Bank };

            public void QueueRead(NetworkNode node) => QueueActions(new List<Action>
            {
                () => ReadMemoryBank(Bank, 11, 1, m => FeatureData["Level"].Rows.Add(m.Data[0]), node),
                () => ReadCommand(0xA0, m => FeatureData["Level"].Rows.Add(m.Data[0]), node)
            }, "Level", ReadWriteStatus.Reading, node);

            public void QueueWrite(byte level, NetworkNode node) => QueueActions(new List<Action>
            {
                () => WriteCommandEntry(Bank, 0x65, new[] { level }, node),
                () => WriteCommand(0x2A, new[] { level }, node)
            }, "Level", ReadWriteStatus.Written, node);

            public void QueueReset(NetworkNode node) =>
                QueueAction(() => WriteMemoryBank(Bank, 11, new byte[] { 0 }, node), "Level", ReadWriteStatus.Reset, node);

            public void QueueResets(NetworkNode first, NetworkNode second) => QueueActions(new List<Action>
            {
                () => WriteMemoryBank(Bank, 11, new byte[] { 0 }, first),
                () => WriteMemoryBank(Bank, 11, new byte[] { 0 }, second)
            }, "Level", ReadWriteStatus.Reset, second);
        }

        /// <summary>
        /// The feature's data handler, which the program drives and which passes the script's events on.
        /// </summary>
        private sealed class LevelDataHandler : FeatureDataHandlerBase
        {
            public LevelDataHandler() : base(new LampViewModel(), null) { }

            private LevelScript LevelScript => (LevelScript)Script;

            public override void ReadConfiguration() => ExecuteReadWriteFunction(() => LevelScript.QueueRead(ReadNode), "Level");

            public override void WriteConfiguration() => ExecuteReadWriteFunction(() => LevelScript.QueueWrite(42, WriteNode), "Level");

            public override void ResetConfiguration() => ExecuteReadWriteFunction(() => LevelScript.QueueReset(WriteNode), "Level");

            public override void HandleFeatureDataReceived(string featureName) { }
        }

        private readonly ICommunicationManager _manager = CommunicationManager.Instance;
        private readonly PlainCommHandler _dali = new PlainCommHandler();
        private readonly NetworkNode _node = new NetworkNode(ProtocolType.Dali);
        private readonly LevelDataHandler _handler = new LevelDataHandler();
        private readonly List<string> _events = new List<string>();
        private readonly SemaphoreSlim _raised = new SemaphoreSlim(0);

        public FeatureScriptTests()
        {
            _manager.InitProtocol(CommType.DaliUsb, _dali);
            _manager.InitProtocol(CommType.DmxUsb, null);
            _manager.SwitchToProtocol(CommType.DaliUsb);
            _handler.FeatureDataReceived += (s, e) => Raised("Received", e);
            _handler.FeatureDataWritten += (s, e) => Raised("Written", e);
            _handler.FeatureDataReset += (s, e) => Raised("Reset", e);
            _handler.Script = new LevelScript(_manager);
            _handler.ReadNode = _handler.WriteNode = _node;
        }

        public void Dispose() => _manager.StopServices();

        private void Raised(string name, FeatureEventArgs e)
        {
            lock (_events) _events.Add($"{name} {e.FeatureName} {e.Result}");
            _raised.Release();
        }

        private void WaitFor(params string[] events)
        {
            foreach (var unused in events)
                Assert.True(_raised.Wait(5000), "no event");
            Assert.False(_raised.Wait(200), "an event too many");
            lock (_events) Assert.Equal(events, _events);
            lock (_events) _events.Clear();
        }

        [Fact]
        public void WritesReadsAndResetsAMemoryBankAndACommandAndReportsEachOnceTheFeatureQueueIsEmpty()
        {
            _handler.WriteConfiguration();
            WaitFor("Written Level True");

            // Unlock, the entry (data, command, checksum) ending at the command address, lock, then the command.
            var sent = _dali.Sent.Select(m => (m.Type, m.DC, m.Addr, string.Join(",", m.Data ?? new byte[0]))).ToArray();
            Assert.Equal(new[]
            {
                (MessageType.WriteParameter, Bank, (byte)2, "85"),
                (MessageType.WriteParameter, Bank, (byte)11, "42,101,113"),
                (MessageType.WriteParameter, Bank, (byte)2, "255"),
                (MessageType.WriteCommand, (ushort)0, (byte)0, "42")
            }, sent);

            _handler.ReadConfiguration();
            WaitFor("Received Level True");
            Assert.Equal(new byte[] { 42, 0xA1 }, _handler.Script.GetData("Level").Rows.Cast<DataRow>().Select(r => (byte)r[0]));

            _handler.ResetConfiguration();
            WaitFor("Reset Level True");
        }

        [Fact]
        public void AFailedReplyMakesTheFeatureResultFalse()
        {
            _handler.WriteNode = new NetworkNode(ProtocolType.DMX);
            _handler.ResetConfiguration();

            WaitFor("Reset Level False");
        }

        [Fact]
        public void AFailedActionKeepsTheFeatureResultFalseWhenALaterOneSucceeds()
        {
            ((LevelScript)_handler.Script).QueueResets(new NetworkNode(ProtocolType.DMX), _node);

            WaitFor("Reset Level False");
        }
    }
}
