namespace FeatureMinDimLevel1To10V
{
    /// <summary>
    /// The 1-10 V settings bank of the curve selection script: the enabled flag, then the curve.
    /// </summary>
    internal static class Feature_MinDimLevelOneToTenVolt
    {
        internal const ushort MinDimLevelOneToTenVolt = 0x0160;

        internal static class MinDimLevelOneToTenVoltMemAddr
        {
            internal const byte Enabled = 3;
            internal const byte CurveSelection = 4;
        }
    }
}
