/*
 * Chooses the workflow file validator for a comm type: DALI and PLC_NFC each get their own, and
 * any other value falls back to a null validator instead of throwing.
 */
using CommLayerInterface;

namespace WorkflowDataHandler
{
    public static class WorkflowFileValidatorStrategy
    {
        public static IWorkflowFileValidator GetWorkflowFileValidator(CommType commType)
        {
            switch(commType)
            {
                case CommType.DALI:
                {
                    return new DaliWorkflowFileValidatorStrategy();
                }

                case CommType.PLC_NFC:
                {
                    return new NfcWorkflowFileValidatorStrategy();
                }
            }

            return new NullWorkflowFileValidatorStrategy();
        }
    }
}
