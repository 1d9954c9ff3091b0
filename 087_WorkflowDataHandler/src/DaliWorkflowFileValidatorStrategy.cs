/*
 * Checks a DALI workflow configuration for conflicting option combinations and writes the outcome
 * back into its IsValid and ErrorMessage instead of returning it. Both interface methods run the
 * same checks.
 */
using System;

namespace WorkflowDataHandler
{
    public class DaliWorkflowFileValidatorStrategy : IWorkflowFileValidator
    {
        public void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration)
        {
            // Resets the result first, so a configuration that passes every check ends up valid
            // with an empty message even if an earlier run failed it.
            workflowConfiguration.IsValid = true;
            workflowConfiguration.ErrorMessage = String.Empty;
            if (workflowConfiguration.CommissionAll == false)
            {
                if (workflowConfiguration.MultipleDeviceConfiguring == true && workflowConfiguration.WriteAndVerify == true)
                {
                    workflowConfiguration.IsValid = false;
                    workflowConfiguration.ErrorMessage = Languages.Languages.PrefixWithErrorNumber(Languages.Resources.WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithVerifyWithoutCommissionAll);
                }
            }
            // The checks run in sequence and each failure overwrites ErrorMessage, so only the
            // last conflict found is reported. For example, with CommissionAll false,
            // MultipleDeviceConfiguring and WriteAndVerify true and IdentifyAlways false, both
            // this check and the one above fail, and the single-identify message is what remains.
            if (workflowConfiguration.MultipleDeviceConfiguring == true && workflowConfiguration.IdentifyAlways == false)
            {
                workflowConfiguration.ErrorMessage = Languages.Languages.PrefixWithErrorNumber(Languages.Resources.WorkflowStrings.WorkflowFileValidator_MultipleDevicesConflictsWithSingleIdentify);
                workflowConfiguration.IsValid = false;
            }
            if (workflowConfiguration.CommissionAll && workflowConfiguration.DaliFactoryNew)
            {
                workflowConfiguration.IsValid = false;
                workflowConfiguration.ErrorMessage = Languages.Languages.PrefixWithErrorNumber(Languages.Resources.WorkflowStrings.WorkflowFileValidator_CommissionAllConflictsWithDaliFactoryNew);
            }
        }

        public void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration)
        {
            ValidateWorkflowFile(workflowConfiguration);
        }
    }
}
