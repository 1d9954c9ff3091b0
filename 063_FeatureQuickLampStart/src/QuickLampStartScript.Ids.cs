internal partial class QuickLampStartScript
{
    /// <summary>
    /// The script id the device's feature description names for this script.
    /// </summary>
    internal const string FluoZentevikIntelliluxVer0103Id = nameof(FluoZentevikIntelliluxVer0103Id);
}
