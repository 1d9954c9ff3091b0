using System.Data;
using Landevan.RecordingStorage;

namespace NetworkLayout
{
    /// <summary>
    /// Dummy class for default node since property table is implemented
    /// in the protool specific class.
    /// Node is not identified and therefore no property tabel can be provided.
    /// </summary>
    public class DefaultNodeInfo : INodeInfo
    {
        /// <summary>
        /// Constructor for a default node information
        /// </summary>
        public DefaultNodeInfo()
        {
            // A default node starts out with its properties marked as not read.
            PropertiesRead = false;
        }

        /// <summary>
        /// Gets or sets the is Properties read
        /// </summary>
        public bool PropertiesRead { get; set; }

        /// <summary>
        /// A node that is not identified has no device identifier.
        /// </summary>
        public string DeviceIdentifier { get; set; }

        /// <summary>
        /// Get the properties as a datatable
        /// </summary>
        /// <returns>Propertie as a datatable</returns>
        public DataTable GetProperties()
        {
            // The returned table has no columns and no rows. Merging it into another table adds
            // nothing, so an unidentified device shows only its generic rows.
            return new DataTable();
        }

        /// <summary>
        /// Get hardware version as string
        /// </summary>
        public string GetDisplayableHardwareVersion()
        {
            // Every getter below returns the empty string, so export columns for an unidentified
            // device stay blank instead of failing.
            return Strings.EMPTY_STRING;
        }

        /// <summary>
        /// Get Firmware version as string
        /// </summary>
        public string GetDisplayableFirmwareVersion()
        {
            return Strings.EMPTY_STRING;
        }

        /// <summary>
        /// Get twelve number code as string
        /// </summary>
        public string GetDisplayableTwelveNumberedCode()
        {
            return Strings.EMPTY_STRING;
        }

        /// <summary>
        /// Get device type as string
        /// </summary>
        public string GetDisplayableDeviceType()
        {
            return Strings.EMPTY_STRING;
        }

        /// <summary>
        /// Get device identifier as string
        /// </summary>
        public string GetDisplayableDeviceIdentifier()
        {
            return Strings.EMPTY_STRING;
        }
     
        /// <summary>
        /// Get firmware release level as string
        /// </summary>
        public string GetDisplayableFirmwareReleaseLevel()
        {
            return Strings.EMPTY_STRING;
        }
    }
}
