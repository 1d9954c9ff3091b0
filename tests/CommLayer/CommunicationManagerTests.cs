using System;
using System.Linq;
using System.Threading;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Xunit;

namespace Tests.CommLayer
{
    [Collection("CommunicationManager")]
    public class CommunicationManagerTests : IDisposable
    {
        private readonly ICommunicationManager _manager = CommunicationManager.Instance;
        private readonly PlainCommHandler _dali = new PlainCommHandler();
        private readonly NetworkNode _node = new NetworkNode(ProtocolType.Dali);
        private bool _typeChanged;

        public CommunicationManagerTests()
        {
            _manager.CommunicationTypeChanged += OnTypeChanged;
            _manager.InitProtocol(CommType.DaliUsb, _dali, 10);
            _manager.InitProtocol(CommType.DmxUsb, null);
            _manager.SwitchToProtocol(CommType.DaliUsb);
        }

        public void Dispose()
        {
            _manager.CommunicationTypeChanged -= OnTypeChanged;
            _manager.StopServices();
        }

        private void OnTypeChanged(object sender, EventArgs e) => _typeChanged = true;

        /// <summary>
        /// Sends through the manager and waits for the reply; gives it with the id the caller was told.
        /// </summary>
        private static CommunicationMessage Reply(Action<DataCollector.DataChangedHandler, TransactionIdCallback> send, out int transactionId)
        {
            var replied = new ManualResetEventSlim();
            CommunicationMessage reply = null;
            int id = 0;
            send(message => { reply = message; replied.Set(); }, t => id = t);
            Assert.True(replied.Wait(5000), "no reply");
            transactionId = id;
            return reply;
        }

        [Fact]
        public void ARegisteredHandlerIsSelectedAndFoundByCommTypeAndProtocolType()
        {
            Assert.True(_typeChanged);
            Assert.Equal(CommType.DaliUsb, _manager.CurrentCommType);
            Assert.Same(_dali, _manager.GetCommunicationHandler(CommType.DaliUsb));
            Assert.Same(_dali, _manager.GetCommunicationHandler(ProtocolType.Dali));
            Assert.Equal(10, ((DaliAddress)_manager.GetNetworkLayout(CommType.DaliUsb).Root.Address).Address);
            Assert.Throws<ArgumentOutOfRangeException>(() => _manager.SwitchToProtocol(CommType.Nfc));
        }

        [Fact]
        public void ReadsWritesAndCommandsReachTheHandlerAndRepliesComeBackByTransactionId()
        {
            var write = Reply((h, t) => _manager.DataContainerWrite(_node, 0x21, 2, new byte[] { 7, 9 }, h, t), out int writeId);
            var read = Reply((h, t) => _manager.DataContainerRead(_node, 0x21, 2, 2, h, t), out int readId);
            var command = Reply((h, t) => _manager.CmdRead(_node, new[] { 0xA0 }, h, t), out int commandId);
            var commandWrite = Reply((h, t) => _manager.CmdWrite(_node, new[] { 0x2A }, new byte[] { 5 }, h, t), out int commandWriteId);

            var ids = new[] { writeId, readId, commandId, commandWriteId };
            Assert.Equal(ids, new[] { write, read, command, commandWrite }.Select(m => m.TransactionId).ToArray());
            Assert.Equal(4, ids.Distinct().Count());
            Assert.Equal(Result.Success, write.Result);
            Assert.Equal(new byte[] { 7, 9 }, read.Data);
            Assert.Equal(new byte[] { 0xA1 }, command.Data);
            Assert.Equal(new[] { MessageType.WriteParameter, MessageType.ReadParameter, MessageType.Command, MessageType.WriteCommand },
                _dali.Sent.Select(m => m.Type).ToArray());
            Assert.Equal(new byte[] { 5 }, _dali.Sent[3].Data);
        }

        [Fact]
        public void ALayerWithoutAHandlerAnswersAtOnceWithATimeout()
        {
            var reply = Reply((h, t) => _manager.DataContainerRead(new NetworkNode(ProtocolType.DMX), 1, 0, 4, h, t), out int id);

            Assert.Equal(Result.Timeout, reply.Result);
            Assert.Equal(id, reply.TransactionId);
        }

        [Fact]
        public void AProtocolWithoutALayerAnswersAtOnceWithAnError()
        {
            var reply = Reply((h, t) => _manager.DataContainerRead(new NetworkNode(ProtocolType.Nfc), 1, 0, 4, h, t), out int id);

            Assert.Equal(Result.Error, reply.Result);
            Assert.Equal(id, reply.TransactionId);
        }

        [Fact]
        public void AbortCommunicationDropsQueuedMessagesAndTellsTheHandler()
        {
            _manager.DataContainerRead(_node, 1, 0, 1, DateTime.Now.AddHours(1), message => { }, null);
            _manager.AbortCommunication(true);
            Reply((h, t) => _manager.DataContainerRead(_node, 2, 0, 1, h, t), out _);

            Assert.True(_dali.AbortedWith);
            Assert.Equal(new ushort[] { 2 }, _dali.Sent.Select(m => m.DC).ToArray());
        }

        [Fact]
        public void StopServicesDisconnectsTheHandlerBeforeDisposingIt()
        {
            _manager.StopServices();

            Assert.True(_dali.Disposed);
            Assert.True(_dali.DisconnectedBeforeDispose);
        }
    }
}
