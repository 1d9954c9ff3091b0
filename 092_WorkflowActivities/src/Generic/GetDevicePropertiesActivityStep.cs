namespace WorkflowActivities.Generic
{
    /// <summary>
    /// The steps of reading the properties of the identified device.
    /// </summary>
    public enum GetDevicePropertiesActivityStep
    {
        ReadProperties,
        Error
    }
}
