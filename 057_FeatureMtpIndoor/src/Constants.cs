/// <summary>
/// Column names of the MTP indoor values table, as the data handler writes them.
/// </summary>
internal static class Constants
{
    internal const string FeatureValID = "DimLevel";
    internal const string NsapiId = "RStartDim";
    internal const string CpbState = "RStopDim";
    internal const string FPModeId = "RTurnOff";
    internal const string Battery = "ResistanceValue";
    internal const string DockingStateId = "BetaValue";
    internal const string FeatureEnabled = "FeatureEnabled";
}
