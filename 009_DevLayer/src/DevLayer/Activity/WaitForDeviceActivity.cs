/*
 * Blocks the running thread, polling until the device reports present or the activity is
 * terminated or cancelled, and then logs the chip id. The final outcome is left to the base
 * RunActivity. Cancellation arrives from outside through StorageChangedEvent, which sets Canceling
 * only when the user action is Cancel. DevicePresent uses the communication proxy created in
 * ResetActivity, so a reset has to happen before a run.
 */
using System;
using DeviceLayerInterface;
using Languages;
using NetworkLayout;
using CommLayerInterface;
using CommLayer.InterfaceProxy;
using ActivitiesInterface;

namespace DevLayer.Activity
{
    /// <summary>
    /// If the device is not physically plugged in, the activity waits until it is terminated or canceled.
    /// </summary>
    public class WaitForDeviceActivity : WaitForDeviceActivityBase
    {
        public WaitForDeviceActivity(IWaitForDeviceActivityBaseContent activityContent, bool waitForUserInput, bool ignoreWarnings) : base(activityContent, waitForUserInput, ignoreWarnings)
        {
            // Both constructors subscribe the same handler. This is how a user cancel reaches the
            // polling loop.
            activityContent.StorageChangedEvent += new EventHandler(ProjectSavedEventHandler);
        }

        public WaitForDeviceActivity(IWaitForDeviceActivityBaseContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            activityContent.StorageChangedEvent += new EventHandler(ProjectSavedEventHandler);
        }

        public override string Name => Strings.Message21;

        protected override void ResetActivity()
        {
            ActivityContent.SetCurrentStep(Enum.GetName(typeof (WaitForDeviceActionActivityStep), WaitForDeviceActionActivityStep.Start));
            // Creates a fresh proxy for each reset. DevicePresent depends on it.
            InitializeCommProxy();

            // Clears a cancel left over from an earlier run, so the next run starts waiting again.
            Canceling = false;
        }

        protected override void RunActivity()
        {
            NodePropertiesProxy nodePropertiesProxy = null;
            string chipId = null;
            NetworkNode networkNode = null;

            // Cleared on every run, whatever the outcome.
            ActivityContent.EarlierActivityFailed = false;
            networkNode = GetNetworkNode();

            // Sleeps 1 ms between checks. The loop ends on presence, Terminating, or the Canceling
            // flag set by the event handler.
            while (!DevicePresent(networkNode) && !Terminating && !Canceling)
            {
                System.Threading.Thread.Sleep(1);
            }

            // The chip id is read even when the loop ended through termination or cancel.
            nodePropertiesProxy = new NodePropertiesProxy(ActivityContent.CommunicationManager);
            chipId = nodePropertiesProxy.GetUniqueChipId(networkNode);

            // An empty or null chip id is not logged.
            if (!string.IsNullOrEmpty(chipId))
                InvokeLoggableEvent(string.Format(Strings.Message18, chipId), LoggableEventArgs.Levels.Info, LoggableEventArgs.Type.Protocol);

            // Decides between terminated, cancelled and success based on the flags at this moment.
            base.RunActivity();
        }

        private void ProjectSavedEventHandler(object sender, EventArgs eventArgs)
        {
            // Storage changes with any other user action are ignored. Canceling is only ever set
            // here, never cleared.
            if (ActivityContent.UserAction != UserAction.Cancel)
                return;

            Canceling = true;
        }
    }
}
