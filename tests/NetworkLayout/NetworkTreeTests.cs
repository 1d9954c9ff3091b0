using System.Linq;
using NetworkLayout;
using Xunit;
using Layout = global::NetworkLayout.NetworkLayout;

namespace Tests.NetworkLayout
{
    public class NetworkTreeTests
    {
        [Fact]
        public void BuildsANetworkOfDevicesAndGroups()
        {
            var layout = new Layout(ProtocolType.DALI);
            var device = new DeviceNode(ProtocolType.Dali) { Name = "Driver", Version = "1.2", Address = new DaliAddress(5) };
            var group = new NetworkNode(ProtocolType.Group) { Name = "Group 3" };
            group.Address = NetworkAddressFactory.Create(ProtocolType.DALI, AddressType.Group, "3");
            layout.Root.AddNode(device);
            layout.Root.AddGroup(group);
            int selectionChanges = 0;
            layout.SelectedNodeChanged += (s, e) => selectionChanges++;

            layout.SelectedNode = device;

            Assert.Equal("Network", layout.Root.Name);
            Assert.Same(device, layout.Root.Nodes.Single());
            Assert.Same(group, layout.Root.Groups.Single());
            Assert.Equal("5 - Driver - 1.2", device.ToString());
            Assert.Equal("G3", group.Address.ToString());
            Assert.Equal(1, selectionChanges);
        }

        [Fact]
        public void ChangesBubbleUpFromNodesAndAddressesUntilRemoved()
        {
            var root = new NetworkNode(ProtocolType.Dali);
            var branch = new NetworkNode(ProtocolType.Dali);
            var address = new DaliAddress(1);
            var device = new DeviceNode(ProtocolType.Dali) { Address = address };
            branch.AddNode(device);
            root.AddNode(branch);
            int changes = 0;
            root.NodeChanged += (s, e) => changes++;

            device.Name = "Driver";
            address.Address = 7;
            root.RemoveNode(branch);
            device.Version = "2.0";

            Assert.Equal(3, changes);
        }

        [Fact]
        public void SuspendedNodeRaisesOneChangeOnResume()
        {
            var root = new NetworkNode(ProtocolType.Dali);
            var device = new DeviceNode(ProtocolType.Dali);
            root.AddNode(device);
            int changes = 0;
            root.NodeChanged += (s, e) => changes++;

            root.SuspendEvents();
            device.Name = "Driver";
            device.Version = "2.0";
            Assert.Equal(0, changes);
            root.ResumeEvents();

            Assert.Equal(1, changes);
        }
    }
}
