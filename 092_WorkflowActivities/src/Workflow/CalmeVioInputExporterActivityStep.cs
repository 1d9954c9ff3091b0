namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// The step of the CalmeVioInputExporterActivity.
    /// </summary>
    public enum CalmeVioInputExporterActivityStep
    {
        ExportInput
    }
}
