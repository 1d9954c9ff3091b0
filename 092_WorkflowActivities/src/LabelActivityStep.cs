namespace WorkflowActivities
{
    /// <summary>
    /// The steps of the label and printer activities.
    /// </summary>
    public enum LabelActivityStep
    {
        GenerateLabelData,
        ExportLabelData,
        AddSpecificLabelData,
        GenerateLabelImage,
        SelectDefaultPrinter,
        ValidatePrinter,
        Print,
        AwaitUserToAcknowledgeError
    }
}
