/*
 * Builds an NFC node's property table: four Property/Value rows of displayable device values, in
 * the same columns that NetworkNode.GetProperties merges into.
 */
using System.Data;

namespace NetworkLayout
{
    public class NfcNodeInfo : NodeInfo
    {
        public override DataTable GetProperties()
        {
            DataTable res = new DataTable();
            res.Columns.Add("Property", typeof(string));
            res.Columns.Add("Value", typeof(string));
            res.Rows.Add(Strings.TwelveNumberedCode, GetDisplayableTwelveNumberedCode());
            res.Rows.Add(Strings.DeviceType, GetDisplayableDeviceType());
            res.Rows.Add(Strings.FirmwareVersion, GetDisplayableFirmwareVersion());
            res.Rows.Add(Strings.DeviceIdentifier, GetDisplayableDeviceIdentifier());
            return res;
        }
    }
}
