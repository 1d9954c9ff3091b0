namespace DeviceLayerInterface
{
    /// <summary>
    /// A diagnostics value read as one number.
    /// </summary>
    public class SingleDiagnosticsLegacyValue : DiagnosticsLegacyValue
    {
        public uint? DriverValue { get; set; }
    }
}
