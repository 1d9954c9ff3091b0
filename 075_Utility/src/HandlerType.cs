namespace Utility
{
    /// <summary>
    /// What a feature plug-in may be asked to handle; the plug-in loader keeps the plug-ins that
    /// handle the export to XML.
    /// </summary>
    public enum HandlerType
    {
        ExportToXml
    }
}
