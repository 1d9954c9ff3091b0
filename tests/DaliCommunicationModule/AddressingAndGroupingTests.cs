using System.Collections.Concurrent;
using System.Linq;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using NetworkLayout;
using Xunit;

namespace Tests.DaliCommunicationModule
{
    [Collection("CommunicationManager")]
    public class AddressingAndGroupingTests : DaliBusTest
    {
        [Fact]
        public void SetsTheShortAddressOfADevice()
        {
            Connect();
            var device = Device(3);
            var proxy = new AddressingProxy(Manager);
            var done = new BlockingCollection<bool>();
            proxy.AddressSet += (s, e) => done.Add(e.Result);

            proxy.SetAddress(device, new DaliAddress(12));

            Assert.True(Next(done));
            Assert.Equal(12, Gear.ShortAddress);
            Assert.Equal(12, ((DaliAddress)device.Address).Address);
        }

        [Fact]
        public void QueriesGroupsThenAddsToOneAndRemovesFromAnother()
        {
            Gear.Groups = 1 << 2;
            Connect();
            var root = Manager.GetNetworkLayout(CommType.DaliUsb).Root;
            var device = Device(3);
            root.AddNode(device);
            var proxy = new GroupingProxy(Manager);
            var results = new BlockingCollection<string>();
            proxy.GroupsQueried += (s, e) => results.Add("queried " + e.Result);
            proxy.DeviceAddedToGroup += (s, e) => results.Add("added " + e.Result);
            proxy.DeviceRemovedFromGroup += (s, e) => results.Add("removed " + e.Result);

            proxy.QueryGroups(root);
            var groups = root.Groups.ToList();
            proxy.AddToGroup(device, groups[5]);
            proxy.RemoveFromGroup(device, groups[2]);

            Assert.Equal(new[] { "queried True", "added True", "removed True" }, results.Take(3));
            Assert.Equal(16, groups.Count);
            Assert.Equal(1 << 5, Gear.Groups);
            Assert.Contains(device, groups[5].Nodes);
            Assert.DoesNotContain(device, groups[2].Nodes);
        }

        /// <summary>
        /// A device node without a bus address fails the group query and the removal of a group
        /// holding it, and the removal takes no other device out of the group.
        /// </summary>
        [Fact]
        public void ADeviceWithoutABusAddressFailsTheGroupQueryAndRemovesNoDeviceFromTheGroup()
        {
            Gear.Groups = 1 << 5;
            Connect();
            var root = Manager.GetNetworkLayout(CommType.DaliUsb).Root;
            var device = Device(3);
            root.AddNode(device);
            root.AddNode(new DeviceNode(ProtocolType.Dali));
            var proxy = new GroupingProxy(Manager);
            var removed = new BlockingCollection<bool>();
            proxy.GroupRemoved += (s, e) => removed.Add(e.Result);

            Assert.False(proxy.QueryGroups(root));
            var group = root.Groups.ToList()[5];
            Assert.Equal(new NetworkNode[] { device }, group.Nodes);
            group.AddNode(new DeviceNode(ProtocolType.Dali));

            Assert.False(proxy.RemoveGroup(root, group));
            Assert.False(removed.TryTake(out _, 1000));
            Assert.Equal(1 << 5, Gear.Groups);
        }

        [Fact]
        public void RevealingADeviceBlinksItsLamp()
        {
            Gear.ActualLevel = 100;
            Gear.MaxLevel = 200;
            Connect();

            Assert.True(new RevealingProxy(Manager).Reveal(Device(3)));
            WaitFor(() => Gear.ActualLevel == 200);
        }
    }
}
