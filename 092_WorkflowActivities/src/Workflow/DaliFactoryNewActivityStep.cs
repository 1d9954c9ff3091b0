namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// The only step of making the devices on the bus factory-new.
    /// </summary>
    public enum DaliFactoryNewActivityStep
    {
        ResetDevices
    }
}
