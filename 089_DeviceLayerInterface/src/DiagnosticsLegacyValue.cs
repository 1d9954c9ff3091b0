namespace DeviceLayerInterface
{
    /// <summary>
    /// One value of a legacy diagnostics description: where the driver keeps it and how it is shown.
    /// </summary>
    public abstract class DiagnosticsLegacyValue
    {
        public string DisplayName { get; set; }

        public string SwName { get; set; }

        public string MemoryBank { get; set; }

        public string DisplayUnit { get; set; }

        public string MathOperator { get; set; }

        public int? AlterationFactor { get; set; }
    }
}
