using System.Collections.Concurrent;
using DeviceLayerInterface;
using NetworkLayout;
using Xunit;

namespace Tests.DevLayer
{
    [Collection("CommunicationManager")]
    public class AddressingTests : DevLayerTest
    {
        [Fact]
        public void ChangingTheShortAddressMovesTheNodeAndResettingTheDeviceResetsTheGear()
        {
            var node = AddNode(3, CatalogueName);
            node.IsCommissioned = true;
            var changed = new BlockingCollection<AddressSetEventArgs>();
            Layer.DeviceAddressChanged += (s, e) => changed.Add(e);

            Layer.ChangeAddress(node, 7);

            Assert.Same(node, Next(changed).NetworkNode);
            Assert.Equal(7, ((DaliAddress)node.Address).Address);
            Assert.False(node.IsCommissioned);

            Gear.Groups = 0x0005;
            Layer.ResetDevice(AddNode(3, CatalogueName));
            WaitFor(() => Gear.Groups == 0 && Gear.RandomAddress == 0xFFFFFF);
        }
    }
}
