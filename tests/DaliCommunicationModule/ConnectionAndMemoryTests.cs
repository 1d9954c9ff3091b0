using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CommLayerInterface;
using DaliCommunicationModule;
using IOLab.DaliBuster2;
using IOLab.DaliBuster2Driver;
using NetworkLayout;
using Xunit;

namespace Tests.DaliCommunicationModule
{
    [Collection("CommunicationManager")]
    public class ConnectionAndMemoryTests : DaliBusTest
    {
        [Fact]
        public void ConnectsToTheChosenInterfaceAndPort()
        {
            var changes = new List<InterfaceConnectionStatus>();
            Layer.ConnectionStatusChanged += (s, e) => changes.Add(e.ConnectionStatus);

            var interfaces = Layer.Settings.Groups[0].Values[0].Items;
            var status = Connect();

            Assert.Equal(new[] { "DALI USB", "RS232" }, interfaces.Select(i => i.Value));
            Assert.Equal(Port, interfaces[0].Items[0].Items.Single().Value);
            Assert.Equal(InterfaceConnectionStatus.Connected, status);
            Assert.Equal(InterfaceConnectionStatus.Connected, Assert.Single(changes));
            Assert.Equal(Port, Layer.GetConnectionStatus().ConnectedPort);
            Assert.Equal(CommType.DaliUsb, Assert.Single(Manager.GetConnectedInterfaces()));
        }

        [Fact]
        public void ReadsAMemoryBankAndReadsBackWhatWasWritten()
        {
            Connect();

            var read = Read(3, 1, 2, 3);
            var write = Reply(h => Manager.DataContainerWrite(Device(3), 1, 2, new byte[] { 0xA0, 0xA1 }, h, null));
            var readBack = Read(3, 1, 1, 4);

            Assert.Equal(Result.Success, read.Result);
            Assert.Equal(new byte[] { 0x12, 0x13, 0x14 }, read.Data);
            Assert.Equal(Result.Success, write.Result);
            Assert.Equal(new byte[] { 0x11, 0xA0, 0xA1, 0x14 }, readBack.Data);
            Assert.Equal(new byte[] { 0x10, 0x11, 0xA0, 0xA1, 0x14, 0x15 }, Gear.MemoryBanks[1]);
        }

        [Fact]
        public void AWriteStopsAtALocationThatRefusesItAndReportsTheFailure()
        {
            Gear.ReadOnlyLocations.Add(2);
            Connect();

            var write = Reply(h => Manager.DataContainerWrite(Device(3), 1, 1, new byte[] { 0xA1, 0xA2, 0xA3 }, h, null));

            Assert.Equal(Result.NoDataAvail, write.Result);
            Assert.Equal(new byte[] { 0x10, 0xA1, 0x12, 0x13, 0x14, 0x15 }, Gear.MemoryBanks[1]);
        }

        [Fact]
        public void NodeDetailsTakeTheVersionFromTheRegistersAfterFamilyAndSubtype()
        {
            var bank = new byte[111];
            bank[107] = 1;
            bank[108] = 1;
            bank[109] = 2;
            bank[110] = 5;
            Gear.MemoryBanks[0] = bank;
            var comm = DaliCommunicationFactory.CreateDaliCommunicationModule();
            comm.SelectedInterface = Usb + "," + Port;
            comm.Connect();
            var node = Device(3);
            node.NodeInfo = new DaliNodeInfo();

            typeof(DaliCommunicationFactory).Assembly.GetType("DeviceDetailsLoader")
                .GetMethod("ReadNodeDetails", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { node, comm });

            Assert.Equal("v2.5", node.Version);
            Assert.Equal("DALI HIGH", node.Name);
        }

        [Fact]
        public void AWriteNoGearTakesFails()
        {
            Gear.MemoryBanks[0] = new byte[] { 0x01, 0x02 };
            Connect();

            Assert.Equal(Result.NoDataAvail, Write(9, 1, 0xA0).Result);
            Assert.Equal(Result.NoDataAvail, Write(3, 0, 0xA0).Result);
            Assert.Equal(new byte[] { 0x01, 0x02 }, Gear.MemoryBanks[0]);
        }

        [Fact]
        public void AWriteLandsOnlyInTheGearItAddresses()
        {
            var other = Bus.Add(new ControlGear { ShortAddress = 5 });
            other.MemoryBanks[1] = new byte[] { 0x50, 0x51 };
            Connect();

            Write(3, 1, 0xA3);
            Assert.Equal(Result.Success, Write(5, 1, 0xA5).Result);
            Assert.Equal(new byte[] { 0xA3, 0x11 }, Gear.MemoryBanks[1].Take(2));
            Write(3, 1, 0xA3);
            Assert.Equal(Result.NoDataAvail, Write(9, 1, 0xA9).Result);

            Assert.Equal(new byte[] { 0xA3, 0x11, 0x12, 0x13, 0x14, 0x15 }, Gear.MemoryBanks[1]);
            Assert.Equal(new byte[] { 0xA5, 0x51 }, other.MemoryBanks[1]);
        }

        [Fact]
        public void AfterASwitchOfInterfaceABankReadGivesTheNewBusBytes()
        {
            var other = new DaliBus();
            var gear = other.Add(new ControlGear { ShortAddress = 3 });
            gear.MemoryBanks[0] = new byte[] { 0x01, 0x02 };
            gear.MemoryBanks[1] = new byte[] { 0xC0, 0xC1 };
            DaliBuster.Plug("RS232", "COM1", other);
            Connect();
            Read(3, 1, 0, 2);

            Assert.Equal(InterfaceConnectionStatus.Connected, Connect("COM1", "RS232"));
            var read = Read(3, 1, 0, 2);

            Assert.Equal(Result.Success, read.Result);
            Assert.Equal(new byte[] { 0xC0, 0xC1 }, read.Data);
        }

        private CommunicationMessage Write(byte shortAddress, ushort bank, byte value)
        {
            return Reply(h => Manager.DataContainerWrite(Device(shortAddress), bank, 0, new[] { value }, h, null));
        }

        [Fact]
        public void AReadNobodyAnswersIsNoDataAndOneSeveralAnswerIsACollision()
        {
            Connect();
            var twin = Bus.Add(new ControlGear { ShortAddress = 3 });
            twin.MemoryBanks[1] = new byte[] { 0x20, 0x21, 0x22 };

            Assert.Equal(Result.NoDataAvail, Read(9, 1, 0, 1).Result);
            Assert.Equal(Result.Collision, Read(3, 1, 0, 1).Result);
        }

        [Fact]
        public void WithoutAnInterfaceNothingConnectsAndReadsFail()
        {
            DaliBuster.UnplugAll();

            Assert.Equal(InterfaceConnectionStatus.Disconnected, Connect());
            Assert.Empty(Manager.GetConnectedInterfaces());
            Assert.Equal(Result.Failure, Read(3, 1, 0, 1).Result);
        }
    }
}
