namespace WorkflowDataHandler
{
    /// <summary>
    /// Checks a workflow configuration and sets its IsValid and ErrorMessage.
    /// </summary>
    public interface IWorkflowFileValidator
    {
        void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration);

        void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration);
    }
}
