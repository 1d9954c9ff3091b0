namespace DatabaseHandler
{
    /// <summary>
    /// Names under which the catalogue lists the device properties that are features of a device.
    /// </summary>
    public static class Features
    {
        public const string TRACEABILITY = "TRACEABILITY";
        public const string FIRMWARE_UPDATE = "FIRMWARE_UPDATE";
        public const string READOUT_PROTECTION = "READOUT_PROTECTION";
    }
}
