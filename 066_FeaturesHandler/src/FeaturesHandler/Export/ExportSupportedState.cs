namespace FeaturesHandler.Export
{
    /// <summary>
    /// Whether a device can be exported. Names that mean the same share one value.
    /// </summary>
    public enum ExportSupportedState
    {
        NotSupported,
        NoContent,
        Supported,
        Exportable = Supported,
        ExportableWithWarning
    }
}
