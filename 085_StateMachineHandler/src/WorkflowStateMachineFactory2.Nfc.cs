using WorkflowActivities.Storage;

internal partial class WorkflowStateMachineFactory2
{
    private static bool NfcButtonFeatureIsAvailable(WorkflowStorage workflowStorage)
    {
        return DeviceWorkflowStateMachineFactory.NfcButtonFeatureIsAvailable(workflowStorage);
    }
}
