/*
 * Validates an NFC workflow configuration. The plain check always passes, while the protocol check
 * also requires the CalmeVio output folder to exist when that option is on, and then sets the
 * workflow option flags to fixed values.
 */
using System;
using System.IO;

namespace WorkflowDataHandler
{
    public class NfcWorkflowFileValidatorStrategy : IWorkflowFileValidator
    {
        public void ValidateWorkflowFile(WorkflowConfiguration workflowConfiguration)
        {
            workflowConfiguration.IsValid = true;
            workflowConfiguration.ErrorMessage = String.Empty;
        }

        public void ValidateWorkflowFileForProtocol(WorkflowConfiguration workflowConfiguration)
        {
            ValidateWorkflowFile(workflowConfiguration);

            if (workflowConfiguration.CalmeVioEnabled)
            {
                // Directory.Exists returns false for a missing, null or empty path, so any of
                // these marks the configuration invalid and puts the path into the message.
                if (!Directory.Exists(workflowConfiguration.CalmeVioOutputLocation))
                {
                    workflowConfiguration.IsValid = false;
                    workflowConfiguration.ErrorMessage = String.Format(Languages.Languages.PrefixWithErrorNumber(Languages.Resources.WorkflowStrings.WorkflowFileValidator_CalmeVioPathDoesNotExist),
                                                                        workflowConfiguration.CalmeVioOutputLocation);
                }
            }

            // These assignments run whatever the validity outcome and replace any values read from
            // the workflow file; they come after the checks, so they are not themselves validated
            // here.
            workflowConfiguration.WriteAndVerify = true;
            workflowConfiguration.MultipleDeviceConfiguring = true;
            workflowConfiguration.DaliFactoryNew = true;
            workflowConfiguration.CommissionAll = true;
            workflowConfiguration.IdentifyAlways = false;
            workflowConfiguration.CheckDevicePresent = true;
        }
    }
}
