namespace WorkflowActivities.Storage
{
    /// <summary>
    /// How the workflow handles the devices it configures: Data_Logging asks for a batch size and
    /// logs each device, One and Two pick a device configuration.
    /// </summary>
    public enum DeviceConfigurationMode
    {
        Normal,
        MODidSelected,
        One,
        Two,
        Data_Logging
    }
}
