namespace Utility.Constants
{
    /// <summary>
    /// Script ids of the diagnostics features, as the device's feature description names them.
    /// DignosticsLed is the part every LED subset id shares.
    /// </summary>
    public static class Script
    {
        public const string DiagnosticsLed = "DiagnosticsLed";
        public const string DignosticsLed = "DiagnosticsLedSubset";
        public const string DiagnosticsLedSubset1 = "DiagnosticsLedSubset1";
        public const string DiagnosticsLedSubset1V2 = "DiagnosticsLedSubset1V2";
        public const string DiagnosticsLedSubset1V3 = "DiagnosticsLedSubset1V3";
        public const string DiagnosticsLedSubset2 = "DiagnosticsLedSubset2";
        public const string DiagnosticsLedSubset2V2 = "DiagnosticsLedSubset2V2";
        public const string DiagnosticsLedSubset3 = "DiagnosticsLedSubset3";
        public const string DiagnosticsLedSubset4 = "DiagnosticsLedSubset4";
        public const string DiagnosticsMotorController = "DiagnosticsMotorController";
        public const string DiagnosticsEmergency = "DiagnosticsEmergency";
    }
}
