using CommLayerInterface;
using WorkflowActivities.Storage;

internal partial class DeviceWorkflowStateMachineFactory
{
    /// <summary>
    /// The NFC button (entering label data for each device) is there only when the devices are
    /// reached through an NFC reader.
    /// </summary>
    internal static bool NfcButtonFeatureIsAvailable(WorkflowStorage workflowStorage)
    {
        return workflowStorage.CommunicationType == CommType.Nfc;
    }
}
