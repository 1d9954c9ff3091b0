namespace FeatureCodedLightInjector
{
    /// <summary>
    /// Number of bytes of coded light data sent per message.
    /// </summary>
    public enum CodedLightInjectorViewModel_DataLengthItems : byte
    {
        Byte = 1,
        TwoBytes = 2,
        ThreeBytes = 3,
        FiveBytes = 5,
        SixBytes = 6
    }
}
