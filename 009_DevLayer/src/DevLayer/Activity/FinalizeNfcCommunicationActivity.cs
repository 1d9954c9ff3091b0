/*
 * Judges the outcome of an NFC communication finalization. If the extended status reports any
 * memory bank ids, those banks are logged as becoming read-only and the activity fails. Otherwise
 * a true Result or a Success status counts as success: the write device's identifier is recorded,
 * batch progress goes up by one and the activity is done. Any other outcome fails with a different
 * resource value as its message.
 */
using System;
using System.Linq;
using ActivitiesInterface;
using CommLayerInterface;
using DeviceLayerInterface;
using Utility;
using NetworkLayout;

namespace DevLayer.Activity
{
    public class FinalizeNfcCommunicationActivity : FinalizeCommunicationActivityBase
    {
        public FinalizeNfcCommunicationActivity(IInitializeFinalizeCommunicationActivityContent activityContent,
                                                bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
        }

        protected override void OnCommFinalizationDone(StatusEventArgs eventArgs)
        {
            var statusEventArgs = eventArgs as InitializeFinalizeStatusEventArgs;

            // Only the extended event args carry memory bank ids and a StatusResult; plain
            // StatusEventArgs are judged by Result alone.
            if (statusEventArgs != null)
            {
                // A non-empty id list causes failure even when Result is true, because this check
                // comes before the success test.
                if (statusEventArgs.MemoryBankIds != null && statusEventArgs.MemoryBankIds.Any())
                {
                    InvokeLoggableEvent(string.Format(Strings.FinalizeMemoryBanksNowBecomeReadOnlyMemoryBankIds, string.Join(",", statusEventArgs.MemoryBankIds)), LoggableEventArgs.Levels.Info, LoggableEventArgs.Type.RfidInterface);
                    FinishAsUnsuccessful(
                        InitializeFinalizeCommunicationActivityStep.
                            FinalizeCommunication, ExitCode.Failure, ResourceAccess.GetIntValue(23).ToString());
                    return;
                }
            }

            // Either signal is enough, so a Success StatusResult can make up for a false Result.
            if (eventArgs.Result ||
                (statusEventArgs != null && statusEventArgs.StatusResult.Equals(StatusResultValue.Success)))
            {
                if (ActivityContent.WriteDevice != null)
                {
                    var uuid = ActivityContent.WriteDevice.Node.NodeInfo.DeviceIdentifier;

                    // The identifier is added without a duplicate check here, so whether
                    // duplicates are allowed depends on the collection.
                    ActivityContent.UniqueDeviceIds.Add(uuid);
                }

                // BatchProgress is counted only on success.
                ActivityContent.BatchProgress += 1;
                InvokeDone(new SuccessPurpose());
                return;
            }

            FinishAsUnsuccessful(
                InitializeFinalizeCommunicationActivityStep.FinalizeCommunication,
                ExitCode.Failure, ResourceAccess.GetIntValue(20).ToString());
        }
    }
}
