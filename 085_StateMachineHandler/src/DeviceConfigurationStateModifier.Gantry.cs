/*
 * Rewires a workflow state machine for device configuration in live mode by removing activities
 * and redirecting transitions. ModifyStateMachine first lets the base factory modify the machine,
 * then, only when ConfigurationMode is LiveMode, chooses a rewiring by ConfigurationType. The
 * gantry case makes a small change, while the standard case strips import, service and alternative
 * payment activities and rebuilds the payment chain. Transitions that leave the flow point at
 * DefaultNextActivityId.
 */
using ActivitiesExecutor;
using FeaturesHandler.Activity;
using WorkflowActivities.Storage;

internal class DeviceConfigurationStateModifier : WorkflowStateMachineFactory2
{
    /// <summary>
    /// Target for the transitions that end the flow in both cases below: ProceedToPayment's
    /// NoError, and AskWhichPaymentType's Error in the standard case.
    /// </summary>
    protected override string DefaultNextActivityId
    {
        get { return "StartActionStateMachine"; }
    }

    public override void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
        // The base changes run first, so the changes below are applied on top of them.
        base.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);

        // In any other mode, and for any configuration type not matched below, the machine keeps
        // only the base changes.
        if (workflowStorage.ConfigurationMode == DeviceConfigurationMode.LiveMode)
        {
            switch (workflowStorage.ConfigurationType)
            {
                case DeviceConfigurationType.GantryConfiguration:
                    // Because the time gate query is removed, a forbidden time gate continues to
                    // the start check on NoError.
                    stateMachine.RemoveActivity(Constants.TimeGateQueryActivityName);
                    stateMachine.ModifyTransition(Constants.ForbiddenTimeGateActivityName, TransitionType.NoError, Constants.StartCheckActivityName);
                    stateMachine.ModifyTransition(Constants.GantryGrabActivityName, TransitionType.NoError, Constants.StartWithOldValuesActivityName);
                    stateMachine.ModifyTransition(Constants.ProceedToPaymentActivityName, TransitionType.NoError, DefaultNextActivityId);
                    break;
                // The standard case removes the start check, so the forbidden time gate is routed
                // to the plain start activity further down.
                case DeviceConfigurationType.StandardConfiguration:
                    stateMachine.RemoveActivity(Constants.TimeGateQueryActivityName);
                    stateMachine.RemoveActivity(Constants.StartCheckActivityName);
                    stateMachine.RemoveActivity(Constants.TimeGateOKActivityName);
                    stateMachine.RemoveActivity(Constants.ServiceGrabActivityName);
                    stateMachine.RemoveActivity(Constants.ServiceRetryGrabActivityName);
                    stateMachine.RemoveActivity(Constants.RedpointPaymentActivityName);
                    stateMachine.RemoveActivity(Constants.OnMovementPaymentActivityName);
                    stateMachine.RemoveActivity(Constants.PosInitializationActivityName);
                    stateMachine.RemoveActivity(Constants.ServiceModeTimeGateQuery);
                    stateMachine.RemoveActivity(Constants.DestinationCheckActivityName);
                    stateMachine.RemoveActivity(Constants.ImportCasDependentConfigurationActivityName);
                    stateMachine.RemoveActivity(Constants.ImportStandardConfigurationActivityName);
                    stateMachine.RemoveActivity(Constants.ImportServiceConfigurationActivityName);
                    stateMachine.RemoveActivity(Constants.ImportSelfServiceConfigurationActivityName);
                    stateMachine.RemoveActivity(Constants.ImportOthersideConfigurationActivityName);
                    // This goes to the start activity rather than the start check, because the
                    // start check was removed above.
                    stateMachine.ModifyTransition(Constants.ForbiddenTimeGateActivityName, TransitionType.NoError, Constants.StartActivityName);
                    stateMachine.ModifyTransition(Constants.GantryGrabActivityName, TransitionType.NoError, Constants.StartWithOldValuesActivityName);
                    // On NoError the payment chain runs AskWhichPaymentType, then PaymentRequest,
                    // then PaymentInProgressAtDispenser, then ProceedToPayment, then
                    // DefaultNextActivityId.
                    stateMachine.ModifyTransition(Constants.AskWhichPaymentTypeActivityName, TransitionType.NoError, Constants.PaymentRequestActivityName);
                    // A StateExit from any of the three payment steps goes to the barcode reader
                    // zone choice.
                    stateMachine.ModifyTransition(Constants.AskWhichPaymentTypeActivityName, TransitionType.StateExit, Constants.ChooseBarcodeReaderZoneStateName);
                    // IncompleteData sends the customer to enter the card at the pinpad.
                    stateMachine.ModifyTransition(Constants.AskWhichPaymentTypeActivityName, TransitionType.IncompleteData, Constants.EnterCardAtPinpadStateName);
                    stateMachine.ModifyTransition(Constants.AskWhichPaymentTypeActivityName, TransitionType.Error, DefaultNextActivityId);
                    // A Retry repeats the payment type question.
                    stateMachine.ModifyTransition(Constants.AskWhichPaymentTypeActivityName, TransitionType.Retry, Constants.AskWhichPaymentTypeActivityName);
                    // A failed payment request retries through RetryPaymentRequest, which returns
                    // to the payment type question rather than re-sending the request directly.
                    stateMachine.ModifyTransition(Constants.RetryPaymentRequestActivityName, TransitionType.NoError, Constants.AskWhichPaymentTypeActivityName);
                    stateMachine.ModifyTransition(Constants.PaymentRequestActivityName, TransitionType.NoError, Constants.PaymentInProgressAtDispenserStateName);
                    stateMachine.ModifyTransition(Constants.PaymentRequestActivityName, TransitionType.StateExit, Constants.ChooseBarcodeReaderZoneStateName);
                    stateMachine.ModifyTransition(Constants.PaymentRequestActivityName, TransitionType.Retry, Constants.RetryPaymentRequestActivityName);
                    stateMachine.ModifyTransition(Constants.PaymentInProgressAtDispenserStateName, TransitionType.NoError, Constants.ProceedToPaymentActivityName);
                    stateMachine.ModifyTransition(Constants.PaymentInProgressAtDispenserStateName, TransitionType.StateExit, Constants.ChooseBarcodeReaderZoneStateName);
                    // A Retry re-enters the same state so the payment at the dispenser can be
                    // waited on again.
                    stateMachine.ModifyTransition(Constants.PaymentInProgressAtDispenserStateName, TransitionType.Retry, Constants.PaymentInProgressAtDispenserStateName);
                    stateMachine.ModifyTransition(Constants.ProceedToPaymentActivityName, TransitionType.NoError, DefaultNextActivityId);
                    break;
            }
        }
    }
}
