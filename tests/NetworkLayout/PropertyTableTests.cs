using System.Data;
using System.Linq;
using NetworkLayout;
using Xunit;

namespace Tests.NetworkLayout
{
    public class PropertyTableTests
    {
        private static string[][] Rows(DataTable table)
        {
            Assert.Equal(new[] { "Property", "Value" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            return table.Rows.Cast<DataRow>().Select(r => new[] { (string)r[0], (string)r[1] }).ToArray();
        }

        [Fact]
        public void DaliDeviceListsNameAndVersionThenItsIdentification()
        {
            var device = new DeviceNode(ProtocolType.Dali) { Name = "Driver", Version = "1.2" };
            device.NodeInfo = new DaliNodeInfo
            {
                SupportedDaliVersionMajor = 2, SupportedDaliVersionMinor = 0,
                HardwareVersionMajor = 1,
                FirmwareRevision = 7,
                TwelveNumberedCode = new byte[] { 0x12, 0xAB },
            };

            var rows = Rows(device.GetProperties());

            Assert.Equal(new[]
            {
                new[] { "Name", "Driver" },
                new[] { "Version", "1.2" },
                new[] { "Supported DALI version", "2.0" },
                new[] { "Hardware version", "" },
                new[] { "Firmware version", "7" },
                new[] { "12NC", "12AB" },
            }, rows);
        }

        [Fact]
        public void UnidentifiedDeviceListsOnlyNameAndVersion()
        {
            var device = new DeviceNode(ProtocolType.Dali) { Name = "Driver", Version = "1.2" };

            Assert.Equal(2, Rows(device.GetProperties()).Length);
        }

        [Fact]
        public void NfcNodeRowsMergeUnderTheNodeColumns()
        {
            var node = new NetworkNode(ProtocolType.Nfc) { Name = "Tag", NodeInfo = new NfcNodeInfo { DeviceIdentifier = "ID1" } };

            var rows = Rows(node.GetProperties());

            Assert.Equal(new[] { "Name", "Tag" }, rows[0]);
            Assert.Equal(new[] { "Device identifier", "ID1" }, rows[4]);
            Assert.Equal("Undefined", rows[1][1]);
        }
    }
}
