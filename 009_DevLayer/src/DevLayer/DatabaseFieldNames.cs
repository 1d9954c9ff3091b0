namespace DevLayer
{
    /// <summary>
    /// Column names of the tables the settings database handler returns.
    /// </summary>
    internal static class DatabaseFieldNames
    {
        // GetDeviceIdAndDataContainerFile
        internal const string DeviceId = "ID";
        internal const string DataContainerFile = "dataContainer";
        internal const string FamilyType = "VALUE_ID";

        // GetAccessLevelsForDevice
        internal const string AccessLevel = "LEVEL";
        internal const string Password = "NAME";
        internal const string PasswordPassPhrase = "PASSWORD";

        // GetFeaturesForDeviceEngineering / GetFeaturesForDeviceExpert
        internal const string FeatureClass = "FEATURE_NAME";
        internal const string FeatureAddress = "VERSION";
        internal const string FeatureScript = "NAME";
        internal const string FeatureAccessLevel = "ACCESSLEVEL_ID";
        internal const string FeatureIdExtension = "FEATURE_ID_EXTENSION";

        /// <summary>
        /// Key of a feature's access level: the feature class and its id extension.
        /// </summary>
        internal const string FeatureAccessLevelKeyFormat = "{0}_{1}";
    }
}
