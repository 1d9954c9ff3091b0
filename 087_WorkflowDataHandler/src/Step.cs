namespace WorkflowDataHandler
{
    /// <summary>
    /// The step of the workflow shown to the user.
    /// </summary>
    public enum Step
    {
        RunAtStart,
        ReadLanralinValue,
        VerifylDevice,
        AdditionalInputs,
        VerifyRequestedFeatures
    }
}
