using System;
using System.ComponentModel;
using NetworkLayout;
using Xunit;

namespace Tests.NetworkLayout
{
    public class AddressTests
    {
        [Theory]
        [InlineData(AddressType.Unicast, "12", "12", false)]
        [InlineData(AddressType.Unicast, null, "0", false)]
        [InlineData(AddressType.Group, "15", "G15", false)]
        [InlineData(AddressType.BroadCast, null, "Broadcast", true)]
        public void CreatesDaliAddressFromText(AddressType type, string text, string shown, bool broadcast)
        {
            NetworkAddress address = NetworkAddressFactory.Create(ProtocolType.DALI, type, text);

            Assert.IsType<DaliAddress>(address);
            Assert.Equal(shown, address.ToString());
            Assert.Equal(broadcast, address.IsBroadcastAddress);
        }

        [Fact]
        public void ADaliBroadcastAddressEqualsItselfAndAnotherBroadcastAddress()
        {
            var broadcast = DaliAddress.BroadCastAddress;

            Assert.True(broadcast.Equals(broadcast));
            Assert.True(broadcast.Equals(DaliAddress.BroadCastAddress));
            Assert.False(broadcast.Equals(new DaliAddress(5)));
        }

        [Fact]
        public void CreatesDmxBroadcastAddress()
        {
            var address = (DMXAddress)NetworkAddressFactory.Create(ProtocolType.DMX512, AddressType.BroadCast, "ignored");

            Assert.Equal("FF:FF:FF:FF:FF:FF", address.Address);
            Assert.True(address.IsBroadcastAddress);
        }

        [Theory]
        [InlineData(ProtocolType.Zigbee, AddressType.Unicast, "The protocol type does not exist.")]
        [InlineData(ProtocolType.DALI, AddressType.IPAndPort, "The type of address does not exist.")]
        [InlineData(ProtocolType.DMX512, AddressType.Unicast, "The type of address does not exist.")]
        public void RefusesUnknownProtocolOrAddressType(ProtocolType protocol, AddressType type, string message)
        {
            var error = Assert.Throws<InvalidEnumArgumentException>(() => NetworkAddressFactory.Create(protocol, type, "1"));

            Assert.Equal(message, error.Message);
        }

        [Fact]
        public void RefusesDaliTextOutsideAByte()
        {
            Assert.Throws<OverflowException>(() => NetworkAddressFactory.Create(ProtocolType.DALI, AddressType.Unicast, "300"));
        }

        [Theory]
        [InlineData("01:02:03:04:05")]
        [InlineData("01:02:03:04:05:GG")]
        public void RefusesBadDmxAddressAndKeepsTheOldOne(string text)
        {
            var address = new DMXAddress("01:02:03:04:05:06");

            Assert.Throws<ArgumentException>(() => address.Address = text);
            Assert.Throws<ArgumentException>(() => new DMXAddress(text));
            Assert.Equal("01:02:03:04:05:06", address.Address);
        }
    }
}
