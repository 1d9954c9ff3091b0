namespace FeatureControlsInterfaceSelection
{
    /// <summary>
    /// Script ids the device's feature description names for the three interface selection scripts.
    /// </summary>
    public static class ControlsInterfaceSelectionScripts
    {
        public const string ControlsInterfaceConverter = nameof(ControlsInterfaceConverter);
        public const string InterfaceDetection = nameof(InterfaceDetection);
        public const string ControlsInterfaceSelection = nameof(ControlsInterfaceSelection);
    }
}
