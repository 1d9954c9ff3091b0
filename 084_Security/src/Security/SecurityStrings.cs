namespace Security
{
    /// <summary>
    /// The texts the protection strategies hand to the device layer, from the part's strings.
    /// </summary>
    internal static class SecurityStrings
    {
        internal static string OemAccessLevelDescription
        {
            get { return Strings.ResourceManagerInstance.GetString("OemAccessLevelDescription", Strings.ResourceCulture); }
        }
    }
}
