/*
 * Completes communication finalization. On a successful result it records the written device's
 * identifier and advances the batch counter. Otherwise it finishes unsuccessfully with ReadFailed
 * and a localized message prefixed with an error number.
 */
using ActivitiesInterface;

using CommLayerInterface;

using NetworkLayout;


namespace DevLayer.Activity
{
    public class FinalizeCommunicationActivity : FinalizeCommunicationActivityBase
    {
        public FinalizeCommunicationActivity(IInitializeFinalizeCommunicationActivityContent activityContent,
            bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
        }

        /// <summary>
        /// Shorthand for callers that never wait for user input.
        /// </summary>
        public FinalizeCommunicationActivity(IInitializeFinalizeCommunicationActivityContent activityContent)
            : this(activityContent, false)
        {
        }

        protected override void OnCommFinalizationDone(StatusEventArgs eventArgs)
        {
            if (eventArgs.Result)
            {
                // Without a write device nothing is added to UniqueDeviceIds, but BatchProgress
                // still advances by one.
                if (ActivityContent.WriteDevice != null)
                {
                    string info = ActivityContent.WriteDevice.Node.NodeInfo.DeviceIdentifier;

                    ActivityContent.UniqueDeviceIds.Add(info);
                }

                // Each successful finalization adds one to the unsigned counter, e.g. from 4 to 5.
                ActivityContent.BatchProgress += 1u;
                InvokeDone(new SuccessPurpose());
            }
            else
            {
                FinishAsUnsuccessful(InitializeFinalizeCommunicationActivityStep.CommunicationFinalization,
                    ExitCode.ReadFailed, Languages.Languages.PrefixWithErrorNumber(Languages.Resources.ComponentStrings.DeviceLayer_Activity_FinalizeCommunicationActivity_Failed));
            }
        }
    }
}
