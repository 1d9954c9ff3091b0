namespace FeaturesHandler.Export
{
    /// <summary>
    /// The names of the threads the exports run on.
    /// </summary>
    internal static class ThreadNames
    {
        internal const string ExportDataThread = "Export data";
    }
}
