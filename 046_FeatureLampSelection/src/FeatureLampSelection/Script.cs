namespace FeatureLampSelection
{
    /// <summary>
    /// Script ids that the device's feature description names for the lamp selection: one for each
    /// generation of drivers.
    /// </summary>
    internal static class Script
    {
        internal const string SCRIPT_READ_LAMP_SELECTION = nameof(SCRIPT_READ_LAMP_SELECTION);
        internal const string SCRIPT_WRITE_LAMP_SELECTION = nameof(SCRIPT_WRITE_LAMP_SELECTION);
    }
}
