/*
 * Builds a small printer-setup state machine on MultiOneExpressStorage: select a default printer,
 * validate it, then stop. Validation can send control back to selection through OnRetry, so these
 * two steps can repeat. Both its success and failure lead to Stop, which is also the shutdown
 * activity and the only final state.
 */
using ActivitiesExecutor;
using WorkflowActivities;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.Storage;

namespace StateMachineHandler.MultiOneExpressStateMachineFactories
{
    public class InitializeStateMachineFactory : IMultiOneExpressStateMachineFactory
    {
        private const string SELECT_DEFAULT_PRINTER = "SelectDefaultPrinter";
        private const string VALIDATE_DIRECT_PRINTER = "ValidateDirectPrinter";
        private const string STOP = "Stop";

        public StateMachine GetStateMachine(MultiOneExpressStorage workflowStorage, bool waitForUserInput, bool ignoreWarnings)
        {
            StateMachine stateMachine = new StateMachine();
            stateMachine.AddTransition(SELECT_DEFAULT_PRINTER, new Transition(new SelectDefaultPrinterActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = VALIDATE_DIRECT_PRINTER,
                OnFailure = STOP
            });

            stateMachine.StartActivityId = SELECT_DEFAULT_PRINTER;

            // OnRetry re-enters SELECT_DEFAULT_PRINTER, so a retried validation runs printer
            // selection again before validating once more.
            stateMachine.AddTransition(VALIDATE_DIRECT_PRINTER, new Transition(new ValidateDirectPrinterActivity(workflowStorage, waitForUserInput))
            {
                OnSuccess = STOP,
                OnFailure = STOP,
                OnRetry = SELECT_DEFAULT_PRINTER,
            });

            // Stop serves as both the shutdown id and the only final id.
            stateMachine.ShutdownActivityId = STOP;
            stateMachine.FinalActivitiesIds = new System.Collections.Generic.List<string> { STOP };
            // Unlike the two printer activities, the stop activity takes
            // ConstantProvider.GetValue(5) != 0 as its flag instead of waitForUserInput.
            stateMachine.AddTransition(STOP, new Transition(new MultiOneBasicStopActivity(workflowStorage, ConstantProvider.GetValue(5) != 0)));

            return stateMachine;
        }

        /// <summary>
        /// Leaves the given machine unchanged and reads none of its parameters.
        /// </summary>
        public void ModifyStateMachine(StateMachine stateMachine, MultiOneExpressStorage workflowStorage, bool waitForUserInput)
        {
        }
    }
}
