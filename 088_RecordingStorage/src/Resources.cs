namespace Landevan.RecordingStorage
{
    /// <summary>
    /// Shared names and separators for property tables and node texts.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Name of the column holding the property name. NetworkNode and NfcNodeInfo spell it
        /// "Property", so tables from both merge under one column.
        /// </summary>
        public const string TABLE_COLUMN_DISPLAY_VALUE_NAME = "Property";

        /// <summary>
        /// Name of the column holding the property value, spelled "Value" like NetworkNode's.
        /// </summary>
        public const string TABLE_COLUMN_RAW_VALUE_NAME = "Value";

        /// <summary>
        /// Separates address and name in a device node's text, e.g. "5 - Driver".
        /// </summary>
        public const string SEPARATOR_DEVICENODE_TO_STRING = " - ";

        /// <summary>
        /// Separates name and version in a device node's text, e.g. "Driver - 1.2".
        /// </summary>
        public const string SEPARATOR_DEVICENODE_TO_STRING_VERSION = " - ";

        /// <summary>
        /// Separates major and minor version numbers.
        /// </summary>
        public const string POINT_DELIMITER = ".";
    }
}
