/*
 * Waits until a device stops answering presence checks, then logs its unique chip ID and passes
 * control to the base run. The constructor hooks StorageChanged to the content's
 * StorageChangedEvent. A Skip action sets Canceling, which RunActivity checks on every 20 ms pass
 * so it can stop early without logging.
 */
using System;
using System.Threading;
using ActivitiesInterface;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using DevLayer;
using Utility;
using Languages;
using NetworkLayout;

namespace DevLayer.Activity
{
    /// <summary>
    /// Activity that is done and waits for a device to leave.
    /// </summary>
    public class DoneAndWaitForDeviceLeaveActivity : WaitForDeviceActivityBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="activityContent">Activity Content</param>
        /// <param name="waitForUserInput">true if the activity waits for a user action</param>
        public DoneAndWaitForDeviceLeaveActivity(IWaitForDeviceActivityBaseContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            activityContent.StorageChangedEvent += StorageChanged;
        }

        /// <inheritdoc />
        public override string Name
        {
            get { return Strings.Message03; }
        }

        /// <summary>
        /// This resets the activity before running, returning everything back to its initial state 
        /// </summary>
        protected override void ResetActivity()
        {
            ActivityContent.SetCurrentStep(Enum.GetName(typeof(WaitForDeviceActionActivityStep), WaitForDeviceActionActivityStep.DoneForDevice));
            // Clears a Skip left over from an earlier run. Without this, the next run would stop
            // on its first loop pass while the device is still present.
            Canceling = false;
            InitializeCommProxy();
        }

        /// <summary>
        /// Waits for a device to leave.
        /// </summary>
        protected override void RunActivity()
        {
            var node = GetNetworkNode();
            // The loop ends when a presence check fails or the activity is terminating, and both
            // cases go on to read and log the chip ID.
            while (DeviceStillPresent(node) && !Terminating)
            {
                if (Canceling)
                {
                    // A skip ends the run here through the base run, without reading or logging
                    // the chip ID.
                    base.RunActivity();
                    return;
                }
                Thread.Sleep(20);
            }
            var nodePropertiesProxy = new NodePropertiesProxy(ActivityContent.CommunicationManager);
            var uniqueChipId = nodePropertiesProxy.GetUniqueChipId(node);
            // A null or empty ID means nothing is logged, but the base run still follows.
            if (!string.IsNullOrEmpty(uniqueChipId))
            {
                InvokeLoggableEvent(string.Format(Strings.Message19, uniqueChipId));
            }
            base.RunActivity();
        }

        /// <summary>
        /// Returns true as soon as one DevicePresent poll succeeds. Each missed poll adds 20 to a
        /// counter checked against NodeValidationTimeoutMs, so a limit of 100 allows at most 5
        /// polls (counter 0, 20, 40, 60, 80) before returning false. A limit of zero or less
        /// returns false without polling.
        /// </summary>
        private bool DeviceStillPresent(NetworkNode node)
        {
            var devicePresent = false;
            var totalTime = 0;
            while (!devicePresent && totalTime < FeatureParametersReader.Timings.NodeValidationTimeoutMs)
            {
                devicePresent = devicePresent | DevicePresent(node);
                if (devicePresent) { continue; }
                totalTime += 20;
            }
            return devicePresent;
        }

        /// <summary>
        /// Only Skip is acted on, and any other user action leaves Canceling unchanged.
        /// </summary>
        private void StorageChanged(object sender, EventArgs eventArgs)
        {
            if (ActivityContent.UserAction == UserAction.Skip)
            {
                Canceling = true;
            }
        }
    }
}
