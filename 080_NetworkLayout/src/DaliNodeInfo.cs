using System.Data;
using Landevan.RecordingStorage;

namespace NetworkLayout
{
    /// <summary>
    /// This class contains information about DALI nodes
    /// </summary>
    public partial class DaliNodeInfo : NodeInfo
    {
    
        /// <summary>
        /// Defines constant for NOT_IMPLEMENTED
        /// </summary>
        private const int NOT_IMPLEMENTED = 0xFF;
        
        /// <summary>
        /// DALI specific -  sub family type
        /// </summary>
        public int? SubFamilyType { get; set; }

        /// <summary>
        /// DALI specific - Supported DALI Major version
        /// </summary>
        public int? SupportedDaliVersionMajor { get; set; }

        /// <summary>
        /// DALI specific - Supported DALI Minor version
        /// </summary>
        public int? SupportedDaliVersionMinor { get; set; }

        /// <summary>
        /// DALI specific - Hardware version Major version
        /// </summary>
        public int? HardwareVersionMajor { get; set; }

        /// <summary>
        /// DALI specific - Hardware version Minor version
        /// </summary>
        public int? HardwareVersionMinor { get; set; }

        /// <summary>
        /// Updates the data- and localisation model to add the node entry to the table
        /// </summary>
        public override DataTable GetProperties()
        {
            DataTable table = new DataTable();

            table.Columns.Add(Resources.TABLE_COLUMN_DISPLAY_VALUE_NAME, typeof(string));
            table.Columns.Add(Resources.TABLE_COLUMN_RAW_VALUE_NAME, typeof(string));

            // The three version rows are always present. They hold the empty string when their
            // values were not read.
            table.Rows.Add(Strings.SUPPORTED_DALI_VERSION_NAME, GetDisplayableSupportedDaliVersion());
            table.Rows.Add(Strings.HARDWARE_VERSION_NAME, GetDisplayableHardwareVersion());
            table.Rows.Add(Strings.FIRMWARE_VERSION_NAME, GetDisplayableFirmwareVersion());
            // Exactly one identification row is added, the twelve-numbered code when present and
            // otherwise the device identifier. A DALI table therefore always has four rows.
            if (this.TwelveNumberedCode != null)
            {
                table.Rows.Add(Strings.TWELVE_NUMBERED_CODE_NAME, GetDisplayableTwelveNumberedCode());
            }
            else
            {
                table.Rows.Add(Strings.DEVICE_IDENTIFIER_NAME, GetDisplayableDeviceIdentifier());
            }

            return table;
        }

        /// <summary>
        /// Protocol Specific version to get hardware version output for CSV file
        /// </summary>
        /// <returns>Protocol specific hardware version output</returns>
        public override string GetDisplayableHardwareVersion()
        {
            string result = Strings.EMPTY_STRING;

            // Both parts are required. For example, major 2 and minor 1 give "2" + POINT_DELIMITER
            // + "1". If either part is null, the result is the empty string.
            if (HardwareVersionMajor != null)
            {
                if (HardwareVersionMinor != null)
                {
                    result = HardwareVersionMajor + Resources.POINT_DELIMITER + HardwareVersionMinor;
                }
            }

            return result;
        }
    }
}
