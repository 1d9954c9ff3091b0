using System.Collections.Concurrent;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using NetworkLayout;
using Xunit;

namespace Tests.DaliCommunicationModule
{
    [Collection("CommunicationManager")]
    public class SnifferAndPowerTests : DaliBusTest
    {
        private const byte SWITCH_POWER = 0x00;

        [Fact]
        public void TheSnifferSeesACommandAndItsAnswer()
        {
            Gear.ActualLevel = 0x64;
            Connect();
            var proxy = new SniffingProxy(Manager);
            var frames = new BlockingCollection<SniffingDataEventArgs>();
            proxy.SniffingDataEvent += (s, e) => frames.Add(e);

            Assert.True(proxy.StartSniffing(ProtocolType.Dali));
            Reply(h => Manager.CmdRead(Device(3), new[] { 0xA0 }, h, null));
            var command = Next(frames);
            var answer = Next(frames);

            Assert.Equal(new[] { "07-A0", "False" }, new[] { command.Data, command.IsAnswer });
            Assert.Equal(new[] { "64", "True" }, new[] { answer.Data, answer.IsAnswer });
        }

        [Fact]
        public void ASnifferStoppedAndStartedAgainGivesEachFrameOnce()
        {
            Connect();
            var proxy = new SniffingProxy(Manager);
            var frames = new ConcurrentQueue<string>();
            proxy.SniffingDataEvent += (s, e) => frames.Enqueue(e.Data);

            proxy.StartSniffing(ProtocolType.Dali);
            proxy.StopSniffing();
            proxy.StartSniffing(ProtocolType.Dali);
            Reply(h => Manager.CmdRead(Device(3), new[] { 0xA0 }, h, null));

            Assert.Equal(new[] { "07-A0", "FE" }, frames);
        }

        [Fact]
        public void ASnifferStartedBeforeConnectingSeesTheFrames()
        {
            var proxy = new SniffingProxy(Manager);
            var frames = new ConcurrentQueue<string>();
            proxy.SniffingDataEvent += (s, e) => frames.Enqueue(e.Data);

            Assert.True(proxy.StartSniffing(ProtocolType.Dali));
            Connect();
            Reply(h => Manager.CmdRead(Device(3), new[] { 0xA0 }, h, null));

            Assert.Equal(new[] { "07-A0", "FE" }, frames);
        }

        [Fact]
        public void SwitchesBusPowerOffAndOn()
        {
            Connect();

            Assert.Equal(Result.Success, SwitchPower(false).Result);
            Assert.False(Bus.Powered);
            Assert.Equal(Result.Failure, Read(3, 1, 0, 1).Result);
            Assert.Equal(Result.Success, SwitchPower(true).Result);
            Assert.Equal(Result.Success, Read(3, 1, 0, 1).Result);
        }

        [Fact]
        public void SwitchingBusPowerWithoutAConnectionFails()
        {
            Assert.Equal(Result.Failure, SwitchPower(false).Result);
            Assert.True(Bus.Powered);
        }

        /// <summary>
        /// Sends the switch-power control command and waits for it to come back.
        /// </summary>
        private CommunicationMessage SwitchPower(bool on)
        {
            var replies = new BlockingCollection<CommunicationMessage>();
            Manager.Collector.Logging += replies.Add;
            Layer.SendControlCommand(SWITCH_POWER, new[] { on ? (byte)1 : (byte)0 });
            var reply = Next(replies);
            Manager.Collector.Logging -= replies.Add;
            return reply;
        }
    }
}
