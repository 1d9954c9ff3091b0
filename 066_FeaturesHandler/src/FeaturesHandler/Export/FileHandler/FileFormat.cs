namespace FeaturesHandler.Export.FileHandler
{
    /// <summary>
    /// The format of an export file. Names that mean the same share one value.
    /// </summary>
    public enum FileFormat
    {
        Null,
        Xml,
        XML = Xml,
        Excel,
        CSV
    }
}
