using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ActivitiesInterface;
using CapabilitiesModule;
using CommLayer;
using CommLayerInterface;
using DaliCommunicationModule;
using DeviceLayerInterface;
using DevLayer;
using IOLab.DaliBuster2;
using IOLab.DaliBuster2Driver;
using NetworkLayout;
using NfcCommunication;
using NfcReaderLibrary;
using Utility;
using Xunit;

namespace Tests.DevLayer
{
    /// <summary>
    /// The device layer over the DALI handler on a stand-in bus with gear at short address 3, or
    /// over the NFC handler on a stand-in reader with a tag in its field once a test asks for it.
    /// </summary>
    public abstract class DevLayerTest : IDisposable
    {
        protected const string CatalogueName = "DALI driver";
        protected const string TagUid = "04A1B2C3D4E5F6";

        protected readonly ICommunicationManager Manager = CommunicationManager.Instance;
        protected readonly DaliBus Bus = new DaliBus();
        protected readonly ControlGear Gear;
        protected readonly DeviceLayer Layer;
        protected readonly Content Content = new Content();

        static DevLayerTest()
        {
            // The program opens the catalogue when it starts.
            WaitFor(global::DatabaseHandler.DatabaseHandler.ValidateDatabaseConnections);
        }

        protected DevLayerTest()
        {
            Gear = Bus.Add(new ControlGear { ShortAddress = 3, RandomAddress = 0x102030 });
            Gear.MemoryBanks[0] = new byte[] { 0x1A, 0x00, 0x01 }.Concat(new byte[0x18]).ToArray();
            Gear.MemoryBanks[1] = new byte[] { 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17 };
            Gear.MemoryBanks[0x9001] = new byte[8];
            DaliBuster.Plug("DALI USB", "DB2-1", Bus);
            Layer = DeviceLayer.GetInstance;
            // An earlier test that stopped the services took away the handlers the layer registered.
            Manager.InitProtocol(CommType.DaliUsb, DaliCommunicationFactory.CreateDaliCommHandler());
            var layer = Manager.SwitchToProtocol(CommType.DaliUsb);
            var settings = layer.Settings;
            var interfaces = settings.Groups[0].Values[0];
            interfaces.ChosenValue = interfaces.Items.Single(i => i.Value == "DALI USB");
            interfaces.ChosenValue.Items[0].ChosenValue = interfaces.ChosenValue.Items[0].Items.Single(p => p.Value == "DB2-1");
            layer.Settings = settings;
            Assert.Equal(InterfaceConnectionStatus.Connected, layer.Connect());
            Content.CommunicationType = CommType.DaliUsb;
        }

        public void Dispose()
        {
            foreach (var type in new[] { CommType.DaliUsb, CommType.Nfc }.Where(t => Manager.GetNetworkLayout(t) != null))
            {
                Manager.SwitchToProtocol(type);
                Layer.ClearDevices();
            }
            AccessControl.ClearAccessLevels();
            Manager.StopServices();
            DaliBuster.UnplugAll();
            ReaderLibrary.Reset();
        }

        protected NetworkNode Root => Manager.GetNetworkLayout(Manager.CurrentCommType).Root;

        /// <summary>
        /// Switches to NFC over a connected reader with a tag of 80 blocks in its field, whose
        /// version 1 header lists bank 0 at byte 304.
        /// </summary>
        protected void UseNfc()
        {
            ReaderLibrary.Reset();
            ReaderLibrary.Readers.Add(new SimulatedReader("R1", NfcMessageStrings.CR95HF));
            var tag = new byte[320];
            foreach (var field in new Dictionary<int, byte> { [1] = 1, [3] = 1, [6] = 254, [7] = 1, [8] = 7, [86] = 304 / 4, [96] = 19, [100] = 3 })
                tag[128 + field.Key] = field.Value;
            for (var i = 0; i < 5; i++)
                tag[128 + 21 + i] = 0xFF;
            for (var i = 0; i < 4; i++)
                tag[63 * 4 + i] = 0xFF;
            ReaderLibrary.Tag = tag;
            ReaderLibrary.TagUid = TagUid;
            Manager.InitProtocol(CommType.Nfc, NfcCommunicationFactory.CreateNfcCommHandler());
            var layer = Manager.SwitchToProtocol(CommType.Nfc);
            var settings = layer.Settings;
            settings.Groups[0].Values[0].ChosenValue = settings.Groups[0].Values[0].Items.Single(i => i.Name == NfcMessageStrings.CR95HF);
            layer.Settings = settings;
            Assert.Equal(InterfaceConnectionStatus.CONNECTED, layer.Connect());
            Content.CommunicationType = CommType.Nfc;
        }

        /// <summary>
        /// An identified node under the root of the current protocol.
        /// </summary>
        protected DeviceNode AddNode(byte address, string name, string version = "1.0")
        {
            var node = new DeviceNode(Root.Type)
            {
                Address = Root.Type == ProtocolType.Nfc ? Root.Address : new DaliAddress(address),
                Name = name,
                Version = version,
                NameRead = true,
                VersionRead = true,
                NodeInfo = new DaliNodeInfo { DeviceIdentifier = "id" + address }
            };
            Root.AddNode(node);
            return node;
        }

        /// <summary>
        /// Loads the devices of the identified nodes under the root and waits until all are loaded.
        /// </summary>
        protected List<IDevice> LoadDevices()
        {
            var loaded = new ManualResetEventSlim();
            EventHandler onLoaded = (s, e) => loaded.Set();
            Layer.DevicesLoaded += onLoaded;
            Layer.LoadDevices(Root, ApplicationProfile.WorksDorbelia);
            Assert.True(loaded.Wait(20000), "devices not loaded");
            Layer.DevicesLoaded -= onLoaded;
            return Layer.GetPhysicalDevices();
        }

        protected static T Next<T>(BlockingCollection<T> results)
        {
            Assert.True(results.TryTake(out var result, 20000), "no event");
            return result;
        }

        protected static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 200 && !condition(); i++)
                Thread.Sleep(20);
            Assert.True(condition());
        }

        /// <summary>
        /// Runs the activity and gives how it finished.
        /// </summary>
        protected static IMessagePurpose Run(ActivitiesInterface.Activity activity)
        {
            var done = new BlockingCollection<IMessagePurpose>();
            activity.Done += (s, e) => done.Add(e.Purpose);
            activity.Run();
            return Next(done);
        }
    }
}
