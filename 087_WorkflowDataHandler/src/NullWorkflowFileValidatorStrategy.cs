/*
 * Rejects any workflow configuration: both methods set IsValid to false with the invalid-protocol
 * message, whatever the configuration holds.
 */
namespace WorkflowDataHandler
{
    public class NullWorkflowFileValidatorStrategy : IWorkflowFileValidator
    {
        public void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration)
        {
            workflowConfiguration.IsValid = false;
            workflowConfiguration.ErrorMessage = Languages.Languages.PrefixWithErrorNumber(Languages.Resources.WorkflowStrings.WorkflowFileValidator_InvalidProtocolProvided);
        }

        public void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration)
        {
            ValidateWorkflowFile(workflowConfiguration);
        }
    }
}
