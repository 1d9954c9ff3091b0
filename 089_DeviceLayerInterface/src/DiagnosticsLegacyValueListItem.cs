namespace DeviceLayerInterface
{
    /// <summary>
    /// One item of a <see cref="ListDiagnosticsLegacyValue"/>.
    /// </summary>
    public class DiagnosticsLegacyValueListItem
    {
        public string DisplayName { get; set; }

        public uint? DriverValue { get; set; }
    }
}
