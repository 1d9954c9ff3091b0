/*
 * Chooses which DeviceFinder strategy to build from the activity settings: the multiple-device
 * flag, the CommissionAll flag, and the communication type compared with
 * ResourceAccess.GetIntValue(0). Create picks one of two CreateIdentification overloads. Every
 * result receives the activity's communication manager and the node, but only the address-based
 * finder also receives the communication address.
 */
using System;
using CommLayerInterface;
using DevLayer.Activity;
using NetworkLayout;

internal static class DeviceFinderFactory
{
    internal static DeviceFinder Create(IIdentifyDeviceActivityContent activityContent,
       NetworkNode networkNode, byte? communicationAddress)
    {
        bool isMultipleDeviceConfiguring = activityContent.MultipleDeviceConfiguring;

        // Multiple devices without CommissionAll go to the overload that ignores the address.
        // Every other combination, including multiple devices with CommissionAll, goes to the
        // address-aware overload.
        if (isMultipleDeviceConfiguring && !activityContent.CommissionAll)
        {
            return CreateIdentification(activityContent, networkNode);
        }

        return CreateIdentification(activityContent, networkNode, communicationAddress);
    }

    private static DeviceFinder CreateIdentification(IIdentifyDeviceActivityContent activityContent, NetworkNode networkNode)
    {
        if((int)activityContent.CommunicationType == ResourceAccess.GetIntValue(0))
        {
            return new CodeLookup(activityContent.CommunicationManager, networkNode);
        }

        // Any other communication type ends here with NotSupportedException, whereas the other
        // overload falls back to DeviceStateCodes.
        throw new NotSupportedException(DevLayer.Properties.Resources.AlarmModuleIsNotSupported);
    }

    private static DeviceFinder CreateIdentification(IIdentifyDeviceActivityContent activityContent, NetworkNode networkNode,
        byte? communicationAddress)
    {
        CommType type = activityContent.CommunicationType;

        // With a matching type, CommissionAll selects FlagCodeProvider.
        if ((int)type == ResourceAccess.GetIntValue(0) && activityContent.CommissionAll)
        {
            return new FlagCodeProvider(activityContent.CommunicationManager, networkNode);
        }

        // Example: a single device, CommissionAll false and a matching type give
        // CommissionByAddressActivity, which receives the address even if it is null. A
        // non-matching type falls through to DeviceStateCodes whatever the flags are.
        if (((int)type == ResourceAccess.GetIntValue(0) && !(activityContent.CommissionAll)))
        {
            return new CommissionByAddressActivity(activityContent.CommunicationManager, networkNode, communicationAddress);
        }

        return new DeviceStateCodes(activityContent.CommunicationManager, networkNode);
    }
}
