/*
 * Variant of the device workflow whose cancels go to Stop instead of back to file selection. After
 * the base changes, Normal mode alone drops OpenFile, points PrepareSystem's Supplementary outcome
 * at printer validation, and points DoneAndWaitForDeviceLeave's at Stop.
 */
using DevLayer.Activity;
using WorkflowActivities.Workflow;
using ActivitiesExecutor;
using WorkflowActivities;
using FeaturesHandler.Activity;
using WorkflowActivities.Storage;
using Traceability.Activity;

internal class ModeAwareStateMachineFactory : DeviceWorkflowStateMachineFactory
{
    protected override string CancelActivityId
    {
        get
        {
            return "Stop";
        }
    }

    public override void ModifyStateMachine(StateMachine stateMachine, WorkflowStorage workflowStorage, bool waitForUserInput)
    {
        base.ModifyStateMachine(stateMachine, workflowStorage, waitForUserInput);
        if (workflowStorage.ConfigurationMode != DeviceConfigurationMode.Normal)
            return;
        stateMachine.ModifyTransition("DoneAndWaitForDeviceLeave", TransitionType.Supplementary, "Stop");
        stateMachine.ModifyTransition("PrepareSystem", TransitionType.Supplementary, "ValidateDirectPrinterAfterOpenFile");
        stateMachine.RemoveActivity("OpenFile");
    }
}
