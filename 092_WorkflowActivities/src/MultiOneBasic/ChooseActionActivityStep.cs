namespace WorkflowActivities.MultiOneBasic
{
    /// <summary>
    /// The steps of letting the user choose between reading and writing a device.
    /// </summary>
    public enum ChooseActionActivityStep
    {
        ChooseAction,
        NoActionChosen
    }
}
