namespace DeviceLayerInterface
{
    /// <summary>
    /// One bit of a <see cref="BitCollectionDiagnosticsLegacyValue"/>, counted from 1.
    /// </summary>
    public class BitSingleDiagnosticsLegacyValue
    {
        public string DisplayName { get; set; }

        public int? DisplayBit { get; set; }

        public uint? DriverValue { get; set; }
    }
}
