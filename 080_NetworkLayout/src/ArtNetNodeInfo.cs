using System.Data;
using System.Globalization;
using Landevan.RecordingStorage;

namespace NetworkLayout
{
    /// <summary>
    /// This class contains information about ArtNet nodes
    /// </summary>
    public class ArtNetNodeInfo : NodeInfo
    {
        /// <summary>
        /// IP address of ArtNet controller
        /// </summary>
        public string ControllerIpAddress { get; set; }

        /// <summary>
        /// Port of ArtNet controller
        /// </summary>
        public byte ControllerPort { get; set; }

        /// <summary>
        /// Universe at which the node listens to ArtNet messages
        /// </summary>
        public int Universe { get; set; }

        /// <summary>
        /// ArtNet specific - FW revision number
        /// </summary>
        public int? Revision { get; set; }

        /// <summary>
        /// ArtNet specific - Number of the bulb firmware patch
        /// </summary>
        public byte? PatchNumber { get; set; }

        /// <summary>
        /// DMX address
        /// </summary>
        public int? DmxAddress { get; set; }

        /// <summary>
        /// Updates the data- and localisation model to add the node entry to the table
        /// </summary>
        public override DataTable GetProperties()
        {
            // Both columns are typed string, so the numeric values in the rows below are stored as
            // their string form.
            DataTable table = new DataTable();

            table.Columns.Add(Resources.TABLE_COLUMN_DISPLAY_VALUE_NAME, typeof(string));
            table.Columns.Add(Resources.TABLE_COLUMN_RAW_VALUE_NAME, typeof(string));

            // This row order is the display and export order. Missing nullable values become the
            // empty string instead of a dropped row, so an ArtNet table always has eight rows.
            table.Rows.Add(Strings.ARTNET_BULB_REVISION_NAME, GetDisplayableRevision());
            table.Rows.Add(Strings.ARTNET_PATCH_NUMBER_NAME, GetPatchNumber());
            table.Rows.Add(Strings.DMXADDRESS_NAME, GetDisplayableDmxAddress());
            table.Rows.Add(Strings.DEVICE_TYPE_DEVICETYPE_NAME, GetDisplayableDeviceType());
            table.Rows.Add(Strings.TWELVE_NUMBERED_CODE_NAME, GetDisplayableTwelveNumberedCode());
            // ControllerPort and Universe are not nullable, so an unset value appears as 0 rather
            // than empty.
            table.Rows.Add(Strings.IP_PORT_NAME, ControllerPort);
            table.Rows.Add(Strings.IP_ADDRESS_NAME, ControllerIpAddress);
            table.Rows.Add(Strings.ARTNET_NODE_UNIVERSE_NAME, Universe);

            return table;
        }

        /// <summary>
        /// Return value  for CSV output
        /// </summary>
        private object GetPatchNumber()
        {
            // Invariant culture keeps the digits free of locale-specific formatting, so the CSV
            // text is the same on every machine.
            if (PatchNumber != null)
            {
                return PatchNumber.Value.ToString(CultureInfo.InvariantCulture);
            }
            return Strings.EMPTY_STRING;
        }

        /// <summary>
        /// Return value for CSV output
        /// </summary>
        private object GetDisplayableRevision()
        {
            if (Revision != null)
            {
                // A null revision gives the empty string, not "0", so an unread revision stays
                // distinguishable from revision 0.
                return Revision.Value.ToString(CultureInfo.InvariantCulture);
            }
            return Strings.EMPTY_STRING;
        }

        /// <summary>
        /// Return value for CSV output
        /// </summary>
        private object GetDisplayableDmxAddress()
        {
            if (DmxAddress != null)
            {
                return DmxAddress.Value.ToString(CultureInfo.InvariantCulture);
            }
            return Strings.EMPTY_STRING;
        }
    }
}
