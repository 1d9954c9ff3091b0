namespace NfcCommunication
{
    /// <summary>
    /// Names the readers report for themselves.
    /// </summary>
    internal static class NfcMessageStrings
    {
        internal const string CR95HF = "CR95HF";
        internal const string ZentevikLCN9610HardwareName = "Zentevik LCN9610";
        internal const string ZentevikLCN9620HardwareName = "Zentevik LCN9620";
        internal const string ZentevikLCN9630HardwareName = "Zentevik LCN9630";
    }
}
