namespace DatabaseHandler
{
    /// <summary>
    /// The rest of the feature queries that follow "SELECT NAME, ENABLE ": {0} is the device id and
    /// {1} the device protocol, its quotes already doubled. Each row carries the feature, its
    /// version and script (NAME), the access level it needs and, for a command script, its name.
    /// </summary>
    public static class AppQuestHandler
    {
        /// <summary>
        /// The device's features that the FEATURE table knows.
        /// </summary>
        public const string AVAILABLE_FEATURES_FOR_DEVICE =
            ", FEATURE_NAME, VERSION, DEVICE_ID, ACCESSLEVEL_ID, COMMANDNAME FROM (" +
            "SELECT s.NAME, ft.ENABLE, ft.FEATURE_NAME, ft.VERSION, dc.DEVICE_ID, ft.ACCESSLEVEL_ID, NULL COMMANDNAME " +
            "FROM DATACONTAINERFEATURETOOL ft " +
            "INNER JOIN DATACONTAINER dc ON dc.ID = ft.ID " +
            "INNER JOIN DEVICE d ON d.ID = dc.DEVICE_ID " +
            "INNER JOIN FEATURE f ON f.NEW_FEATURE = ft.FEATURE_NAME " +
            "LEFT JOIN FEATURESCRIPT fs ON fs.FEATURE_NAME = ft.FEATURE_NAME AND fs.FEATURE_VERSION = ft.VERSION " +
            "LEFT JOIN SCRIPT s ON s.ID = fs.SCRIPT_ID " +
            "WHERE dc.DEVICE_ID = {0} AND d.PROTOCOL = '{1}') ";

        /// <summary>
        /// The same features, followed by the device's command scripts.
        /// </summary>
        public const string AVAILABLE_COMMANDSCRIPTS_FOR_DEVICE_EXPERT =
            AVAILABLE_FEATURES_FOR_DEVICE +
            "UNION ALL SELECT NAME, ENABLE, FEATURE_NAME, VERSION, DEVICE_ID, ACCESSLEVEL_ID, COMMANDNAME FROM (" +
            "SELECT cs.NAME, ft.ENABLE, ft.FEATURE_NAME, ft.VERSION, dc.DEVICE_ID, ft.ACCESSLEVEL_ID, cs.NAME COMMANDNAME " +
            "FROM DATACONTAINERFEATURETOOL ft " +
            "INNER JOIN DATACONTAINER dc ON dc.ID = ft.ID " +
            "INNER JOIN DEVICE d ON d.ID = dc.DEVICE_ID " +
            "INNER JOIN COMMANDSCRIPT cs ON cs.NAME = ft.FEATURE_NAME " +
            "WHERE dc.DEVICE_ID = {0} AND d.PROTOCOL = '{1}') ";
    }
}
