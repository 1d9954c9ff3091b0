namespace FeatureDiagnostics
{
    /// <summary>
    /// Family types of the ControlContact devices.
    /// </summary>
    public enum ControlContactFamilyType
    {
        CCC4_Light,
        CCC4_Standard,
        CCC4_Connect,
        CCC4_Connect_BAB,
        CCC4_Connect_BAB2
    }
}
