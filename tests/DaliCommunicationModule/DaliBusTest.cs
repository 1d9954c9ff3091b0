using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using CommLayer;
using CommLayerInterface;
using DaliCommunicationModule;
using IOLab.DaliBuster2;
using IOLab.DaliBuster2Driver;
using NetworkLayout;
using Xunit;

namespace Tests.DaliCommunicationModule
{
    /// <summary>
    /// The DALI handler the factory makes, registered with the communication manager, over a DALI
    /// USB interface "DB2-1" on a bus that holds gear at short address 3 with memory bank 1.
    /// </summary>
    public abstract class DaliBusTest : IDisposable
    {
        protected const string Usb = "DALI USB";
        protected const string Port = "DB2-1";

        protected readonly ICommunicationManager Manager = CommunicationManager.Instance;
        protected readonly DaliBus Bus = new DaliBus();
        protected readonly ControlGear Gear;
        protected readonly ICommunicationLayer Layer;

        protected DaliBusTest()
        {
            Gear = Bus.Add(new ControlGear { ShortAddress = 3, RandomAddress = 0x102030 });
            Gear.MemoryBanks[1] = new byte[] { 0x10, 0x11, 0x12, 0x13, 0x14, 0x15 };
            DaliBuster.Plug(Usb, Port, Bus);
            Manager.InitProtocol(CommType.DaliUsb, DaliCommunicationFactory.CreateDaliCommHandler());
            Layer = Manager.SwitchToProtocol(CommType.DaliUsb);
        }

        public void Dispose()
        {
            Manager.StopServices();
            DaliBuster.UnplugAll();
        }

        /// <summary>
        /// Chooses interface and port in the settings, as the settings view does, and connects.
        /// </summary>
        protected InterfaceConnectionStatus Connect(string port = Port, string kind = Usb)
        {
            var settings = Layer.Settings;
            var interfaces = settings.Groups[0].Values[0];
            interfaces.ChosenValue = interfaces.Items.Single(i => i.Value == kind);
            var ports = interfaces.ChosenValue.Items[0];
            ports.ChosenValue = ports.Items.SingleOrDefault(p => p.Value == port);
            Layer.Settings = settings;
            return Layer.Connect();
        }

        protected static DeviceNode Device(byte shortAddress)
        {
            return new DeviceNode(ProtocolType.Dali) { Address = new DaliAddress(shortAddress) };
        }

        protected static T Next<T>(BlockingCollection<T> results)
        {
            Assert.True(results.TryTake(out T result, 10000), "no event");
            return result;
        }

        /// <summary>
        /// Sends through the manager and waits for the reply.
        /// </summary>
        protected static CommunicationMessage Reply(Action<DataCollector.DataChangedHandler> send)
        {
            var replies = new BlockingCollection<CommunicationMessage>();
            send(replies.Add);
            return Next(replies);
        }

        protected CommunicationMessage Read(byte shortAddress, ushort bank, byte offset, byte count)
        {
            return Reply(h => Manager.DataContainerRead(Device(shortAddress), bank, offset, count, h));
        }

        protected static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(20);
            Assert.True(condition());
        }
    }
}
