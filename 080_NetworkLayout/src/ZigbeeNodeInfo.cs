namespace NetworkLayout
{
    /// <summary>
    /// ZigbeeNodeInfo class
    /// </summary>
    public class ZigbeeNodeInfo:NodeInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZigbeeNodeInfo"/> class.
        /// </summary>
        public ZigbeeNodeInfo()
        {
            // Node records of this type begin with their properties marked as read.
            PropertiesRead = true;
        }

        public bool InterPanScanResult { get; set; }
        public string ModelIdentifier { get; set; }

        /// <summary>
        /// Gets all properties.
        /// </summary>
        /// <returns></returns>
        public override System.Data.DataTable GetProperties ()
        {
            // The table holds only column definitions and no rows. Both columns are string-typed,
            // including the boolean scan result, and are named after the matching properties.
            var dTable = new System.Data.DataTable();
            dTable.Columns.Add("ModelIdentifier", typeof(string));
            dTable.Columns.Add("InterPanScanResult", typeof(string));

            return dTable;
        }
    }
}
