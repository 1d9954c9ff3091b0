using WorkflowActivities.Storage;

internal partial class WorkflowStateMachineFactory2
{
    /// <summary>
    /// The batch mode under the name this factory uses for it.
    /// </summary>
    private static class ConfigurationMode
    {
        internal const DeviceConfigurationMode T = DeviceConfigurationMode.Data_Logging;
    }

    private static bool al(WorkflowStorage workflowStorage)
    {
        return DeviceWorkflowStateMachineFactory.NfcButtonFeatureIsAvailable(workflowStorage);
    }
}
