using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommLayer;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using DatabaseHandler;
using NetworkLayout;
using NfcCommunication;
using NfcReaderLibrary;
using Xunit;
using CancellationToken = Utility.Types.CancellationToken;

namespace Tests.NfcCommunication
{
    /// <summary>
    /// The NFC handler registered with the communication manager, over the stand-in reader with a
    /// tag of 80 blocks. Header offsets are those the hidden table gives (a key is its own value).
    /// </summary>
    [Collection("CommunicationManager")]
    public class NfcCommHandlerTests : IDisposable
    {
        private const string Uid = "04A1B2C3D4E5F6";
        private const int Sector1 = 128;
        private const int BankStart = 304;
        private const int DirtyBlock = 63 * 4;

        private readonly ICommunicationManager _manager = CommunicationManager.Instance;
        private readonly CommInitializationProxy _init;
        private readonly DeviceNode _node = new DeviceNode(ProtocolType.Nfc) { NodeInfo = new NfcNodeInfo() };
        private readonly BlockingCollection<StatusEventArgs> _done = new BlockingCollection<StatusEventArgs>();

        public NfcCommHandlerTests()
        {
            ReaderLibrary.Reset();
            ReaderLibrary.Readers.Add(new SimulatedReader("R1", NfcMessageStrings.CR95HF));
            ReaderLibrary.Tag = Tag();
            ReaderLibrary.TagUid = Uid;

            var adapter = new AddressSource();
            var memoryManager = new NfcMemoryBankManager(adapter);
            _manager.InitProtocol(CommType.Nfc, new NfcCommHandler(MemoryBanksDatabaseHandler.Instance, adapter, new DiscoverService(memoryManager),
                memoryManager, true, new CancellationToken()));
            var layer = _manager.SwitchToProtocol(CommType.Nfc);
            var settings = layer.Settings;
            settings.Groups[0].Values[0].ChosenValue = settings.Groups[0].Values[0].Items.Single(i => i.Name == NfcMessageStrings.CR95HF);
            layer.Settings = settings;
            Assert.Equal(InterfaceConnectionStatus.CONNECTED, layer.Connect());

            _init = new CommInitializationProxy(_manager);
            _init.CommInitializationDone += (s, e) => _done.Add(e);
            _init.CommFinalizationDone += (s, e) => _done.Add(e);
        }

        public void Dispose()
        {
            _manager.StopServices();
            ReaderLibrary.Reset();
        }

        /// <summary>
        /// A version 1 header in sector 1 whose one record (slot 6, at byte 84) lists bank 0 at
        /// byte 304 with last address 19 and version 3; clean dirty bytes. The bank holds 0x10 to 0x1F.
        /// </summary>
        private static byte[] Tag()
        {
            var tag = new byte[320];
            var header = new Dictionary<int, byte> { [1] = 1, [3] = 1, [6] = 254, [7] = 1, [8] = 7, [86] = BankStart / 4, [96] = 19, [100] = 3 };
            foreach (var field in header)
                tag[Sector1 + field.Key] = field.Value;
            for (var i = 0; i < 5; i++)
                tag[Sector1 + 21 + i] = 0xFF;
            for (var i = 0; i < 4; i++)
                tag[DirtyBlock + i] = 0xFF;
            for (var i = 0; i < 16; i++)
                tag[BankStart + i] = (byte)(0x10 + i);
            return tag;
        }

        private StatusEventArgs Initialize(ReadWriteStatus status, bool abort = false)
        {
            _init.InitializeCommunication(_node, status);
            StatusEventArgs result;
            while (!_done.TryTake(out result, abort ? 100 : 5000))
            {
                Assert.True(abort, "no initialization done");
                _init.AbortInitialization(CommType.Nfc);
            }
            return result;
        }

        private CommunicationMessage Send(Action<DataCollector.DataChangedHandler, TransactionIdCallback> send)
        {
            var replies = new BlockingCollection<CommunicationMessage>();
            send(replies.Add, id => { });
            Assert.True(replies.TryTake(out var reply, 5000), "no reply");
            return reply;
        }

        private byte[] DirtyBytesOnTag() => ReaderLibrary.Tag.Skip(DirtyBlock).Take(4).ToArray();

        [Fact]
        public void InitializingReadsTheVersion1LayoutAndReportsDoneOncePerRun()
        {
            var handler = (ICommInitialization)_manager.GetCommunicationHandler(CommType.Nfc);
            int raised = 0;
            handler.CommInitializationDone += (s, e) => Interlocked.Increment(ref raised);

            Assert.True(Initialize(ReadWriteStatus.Read).Result);
            Assert.True(Initialize(ReadWriteStatus.Read).Result);

            Assert.Equal(2, raised);
            Assert.Equal(MemorybankType.NTAG_I2C, _node.MemorybankType);
            Assert.False(_node.SupportsSubMemoryBanks);
        }

        [Fact]
        public void AMemoryBankIsReadToItsLastByteWithItsHeaderAnsweredFromTheLayout()
        {
            Initialize(ReadWriteStatus.Read);

            var data = Send((h, t) => _manager.DataContainerRead(_node, 0, 12, 8, h, t));
            var version = Send((h, t) => _manager.DataContainerRead(_node, 0, 3, 1, h, t));

            Assert.Equal(Result.Success, data.Result);
            Assert.Equal(new byte[] { 0x18, 0x19, 0x1A, 0x1B, 0x1C, 0x1D, 0x1E, 0x1F }, data.Data);
            Assert.Equal(new byte[] { 3 }, version.Data);
        }

        [Fact]
        public void AWrittenMemoryBankReadsBackAndKeepsTheRestOfItsBlock()
        {
            Initialize(ReadWriteStatus.Write);

            var write = Send((h, t) => _manager.DataContainerWrite(_node, 0, 6, new byte[] { 0xAA, 0xBB }, h, t));
            var read = Send((h, t) => _manager.DataContainerRead(_node, 0, 4, 4, h, t));

            Assert.Equal(Result.Success, write.Result);
            Assert.Equal(new byte[] { 0x10, 0x11, 0xAA, 0xBB }, read.Data);
        }

        [Fact]
        public void AWriteWhoseFirstBlockIsRefusedFailsAndLeavesTheNextBlock()
        {
            Initialize(ReadWriteStatus.Write);
            ReaderLibrary.ReadOnlyBlocks.Add(BankStart / 4);

            var write = Send((h, t) => _manager.DataContainerWrite(_node, 0, 6, new byte[] { 0xA2, 0xA3, 0xA4, 0xA5 }, h, t));

            Assert.NotEqual(Result.Success, write.Result);
            Assert.Equal(new byte[] { 0x14, 0x15, 0x16, 0x17 }, ReaderLibrary.Tag.Skip(BankStart + 4).Take(4).ToArray());
        }

        [Fact]
        public void DirtyBitsAreSetBeforeWritingAndClearedWhenFinalizing()
        {
            Initialize(ReadWriteStatus.Write);

            new DirtyBytesProxy(_manager).SetMemorybanksToWrite(_node, new List<ushort> { 0 }, new List<ushort> { 0 });
            var dirty = DirtyBytesOnTag();
            Send((h, t) => _manager.DataContainerWrite(_node, 0, 4, new byte[] { 1 }, h, t));
            _init.FinalizeCommunication(_node);

            Assert.True(_done.TryTake(out var finalized, 5000), "no finalization done");
            Assert.True(finalized.Result);
            Assert.Equal(new byte[] { 0x7F, 0xFF, 0xFF, 0xFF }, dirty);
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, DirtyBytesOnTag());
        }

        [Fact]
        public void NodePropertiesFallBackToTheChipIdWhereTheTagListsNoIdentificationBanks()
        {
            Initialize(ReadWriteStatus.Read);
            var proxy = new NodePropertiesProxy(_manager);
            int changed = 0;
            proxy.NodePropertiesChanged += (s, e) => changed++;

            proxy.ReadNodeProperties(_node);

            var info = (NfcNodeInfo)_node.NodeInfo;
            Assert.Equal(1, changed);
            Assert.Equal(Uid, info.DeviceIdentifier);
            Assert.Null(info.TwelveNumberedCode);
            Assert.Null(info.FirmwareRevision);
        }

        [Theory]
        [InlineData("no reader")]
        [InlineData("no tag")]
        [InlineData("bad header")]
        public void InitializationFailsWithoutReaderOrTagAndOnABadHeader(string fault)
        {
            if (fault == "no reader")
                ReaderLibrary.Readers.Clear();
            else if (fault == "no tag")
                ReaderLibrary.Tag = null;
            else
                ReaderLibrary.Tag[Sector1 + 6]++;

            Assert.False(Initialize(ReadWriteStatus.Read, abort: true).Result);
            Assert.Equal(Result.Failed, Send((h, t) => _manager.DataContainerRead(_node, 0, 4, 1, h, t)).Result);
        }
    }
}
