using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using ActivitiesInterface;
using DeviceLayerInterface;
using DevLayer.Activity;
using NfcReaderLibrary;
using Xunit;

namespace Tests.DevLayer
{
    [Collection("CommunicationManager")]
    public class CommunicationActivityTests : DevLayerTest
    {
        private void UseNfcDevice(StoreSubmbToNvram storeToNvram)
        {
            UseNfc();
            AddNode(0, "Tag");
            Content.WriteDevice = LoadDevices().Single();
            ((DeviceProperties)Content.WriteDevice.DeviceProperties).StoreSubmbToNvram = storeToNvram;
        }

        [Fact]
        public void DaliCommunicationIsOpenedAndClosedStoringTheMemoryBanks()
        {
            Gear.MemoryBanks[0xC802] = new byte[16];
            AddNode(3, CatalogueName);
            Content.WriteDevice = LoadDevices().Single();
            ((DeviceProperties)Content.WriteDevice.DeviceProperties).StoreSubmbToNvram = StoreSubmbToNvram.SaveGroupDimmingSubmb;

            Assert.IsType<SuccessPurpose>(Run(new InitializeCommunicationActivity(Content, false)));
            Assert.IsType<SuccessPurpose>(Run(new FinalizeCommunicationActivity(Content, false)));

            Assert.Equal(new byte[] { 0x55, 0x00 }, Gear.MemoryBanks[0xC802].Skip(2).Take(2));
            Assert.Equal(0x0C, Gear.MemoryBanks[0xC802][0x0C]);
            Assert.Equal(new[] { "id3" }, Content.UniqueDeviceIds);
            Assert.Equal(1u, Content.BatchProgress);
        }

        [Fact]
        public void NfcCommunicationIsOpenedAndClosedOnTheTag()
        {
            UseNfcDevice(StoreSubmbToNvram.GroupEqualization);

            Assert.IsType<SuccessPurpose>(Run(new InitializeNfcCommunicationActivity(Content, false)));
            Assert.NotNull(Content.InvalidDirtyBitsMemoryBanks);
            Assert.IsType<SuccessPurpose>(Run(new FinalizeNfcCommunicationActivity(Content, false)));
            Assert.IsType<SuccessPurpose>(Run(new InitializeNfcCommunicationActivity(Content, false)));
            Assert.IsType<SuccessPurpose>(Run(new BasicReadFinalizeNfcCommunicationActivity(Content, false)));

            Assert.Equal(new[] { "id0", "id0" }, Content.UniqueDeviceIds);
            Assert.Equal(2u, Content.BatchProgress);
        }

        [Fact]
        public void NfcCommunicationWaitingForATagEndsAsCancelledWhenTheUserCancels()
        {
            UseNfcDevice(StoreSubmbToNvram.Immediately);
            ReaderLibrary.Tag = null;
            var done = new BlockingCollection<IMessagePurpose>();
            var activity = new InitializeNfcCommunicationActivity(Content, false);
            activity.Done += (s, e) => done.Add(e.Purpose);
            activity.Run();

            IMessagePurpose purpose;
            var waited = Stopwatch.StartNew();
            while (!done.TryTake(out purpose, 100))
            {
                Assert.True(waited.Elapsed.TotalSeconds < 10, "the cancel did not end the wait for a tag");
                Content.Answer(UserAction.CancelOperation);
            }

            Assert.IsType<CancelPurpose>(purpose);
        }

        [Fact]
        public void NfcCommunicationFailsWithoutAReader()
        {
            UseNfcDevice(StoreSubmbToNvram.Immediately);
            ReaderLibrary.Readers.Clear();

            Assert.IsType<FailurePurpose>(Run(new InitializeNfcCommunicationActivity(Content, false)));
            Assert.Equal(ExitCode.InitializeNfcFailure, Content.LastExitCode);
            Assert.Equal("26", Content.StepAndGuiMessage.Item2);

            Assert.IsType<FailurePurpose>(Run(new FinalizeNfcCommunicationActivity(Content, false)));
            Assert.Equal(ExitCode.Failure, Content.LastExitCode);
            Assert.IsType<FailurePurpose>(Run(new BasicReadFinalizeNfcCommunicationActivity(Content, false)));
            Assert.Equal(ExitCode.ReadFailed, Content.LastExitCode);
            Assert.Equal(0u, Content.BatchProgress);
        }
    }
}
