namespace DevLayer
{
    /// <summary>
    /// Battery types of the self-contained emergency feature: the names the catalogue stores and
    /// the codes the device properties carry.
    /// </summary>
    internal static class TrustSight
    {
        internal const string NiCad = "NiCad";
        internal const string NiMh = "NiMh";
        internal const string LiIon = "LiIon";

        internal const int CodeNiCad = 0;
        internal const int CodeNiMh = 1;
        internal const int CodeLiIon = 2;
    }
}
