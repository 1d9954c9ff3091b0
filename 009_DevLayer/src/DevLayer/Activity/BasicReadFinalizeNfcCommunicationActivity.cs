/*
 * Decides the outcome of NFC communication finalization for a read. A report of memory bank ids is
 * treated as a read failure. A plain success, or the TagNotInvalid status, records the device and
 * completes the activity. The method overrides the base class's finalization callback, so the base
 * decides when it runs; this override only chooses between InvokeDone and FinishAsUnsuccessful.
 */
using CommLayerInterface;

using DeviceLayerInterface;

using NetworkLayout;

using System;
using System.Linq;
using ActivitiesInterface;
namespace DevLayer.Activity
{
    public class BasicReadFinalizeNfcCommunicationActivity : FinalizeNfcCommunicationActivity
    {
        public BasicReadFinalizeNfcCommunicationActivity(IInitializeFinalizeCommunicationActivityContent activityContent,
            bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
        }

        protected override void OnCommFinalizationDone(StatusEventArgs eventArgs)
        {
            string info = null;
            InitializeFinalizeStatusEventArgs obj = eventArgs as InitializeFinalizeStatusEventArgs;
            if (obj != null)
            {
                InitializeFinalizeStatusEventArgs iFSEventArgs = obj;
                var memoryBankIds = iFSEventArgs.MemoryBankIds;
                // Only a non-empty MemoryBankIds list leads to the failure below; with
                // TagNotInvalid and no ids, execution falls through to the success branch.
                if (iFSEventArgs.StatusResult == StatusResultValue.TagNotInvalid || (memoryBankIds != null && memoryBankIds.Any()))
                {
                    if (memoryBankIds != null && memoryBankIds.Any())
                    {
                        // For example, ids 1 and 3 become "1, 3" in the critical technical log
                        // entry.
                        var memoryIds = string.Join(", ", iFSEventArgs.MemoryBankIds);
                        InvokeLoggableEvent(string.Format(Strings.CommLayer_Activity_FinalizeNfcCommunicationActivity_MultipleMemoryBanksFound, memoryIds),
                            LoggableEventArgs.Levels.Critical, LoggableEventArgs.Type.Technical);
                        // The return keeps the success branch from running, so this device is
                        // neither added to UniqueDeviceIds nor counted in BatchProgress.
                        FinishAsUnsuccessful(InitializeFinalizeCommunicationActivityStep.CommunicationFinalization,
                            ExitCode.ReadFailed, ResourceAccess.GetIntValue(19).ToString());
                        return;
                    }
                }
            }
            // TagNotInvalid is accepted here even when Result is false.
            if (eventArgs.Result || (obj != null && obj.StatusResult == StatusResultValue.TagNotInvalid))
            {
                // Without a write device no identifier is recorded, but BatchProgress still
                // advances.
                if (ActivityContent.WriteDevice != null)
                {
                    info = ActivityContent.WriteDevice.Node.NodeInfo.DeviceIdentifier;
                    ActivityContent.UniqueDeviceIds.Add(info);
                }
                ActivityContent.BatchProgress += 1u;
                InvokeDone(new SuccessPurpose());
            }
            else
            {
                // Reached when Result is false and the status is not TagNotInvalid, or when the
                // event arguments are not InitializeFinalizeStatusEventArgs and Result is false.
                FinishAsUnsuccessful(InitializeFinalizeCommunicationActivityStep.CommunicationFinalization,
                    ExitCode.ReadFailed, ResourceAccess.GetIntValue(20).ToString());
            }
        }
    }
}
