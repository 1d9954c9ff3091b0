using System;
using ActivitiesInterface;
using CommLayerInterface;
using Utility;
using Languages;

namespace DevLayer.Activity
{
    /// <summary>
    /// Activity that waits for the device to start with target application.
    /// </summary>
    public class WaitForDeviceToStartActivity : WaitForDeviceActivity
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="activityContent">Activity Content</param>
        /// <param name="waitForUserInput">true if the activity waits for a user action</param>
        public WaitForDeviceToStartActivity(IWaitForDeviceActivityBaseContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
        }

        /// <inheritdoc />
        public override string Name
        {
            get { return Strings.Message24; }
        }

        /// <summary>
        /// This resets the activity before running, returning everything back to its initial state 
        /// </summary>
        protected override void ResetActivity()
        {
            // Runs before each run. The step goes back to WaitForDevice, so a repeated run starts
            // from the beginning.
            ActivityContent.SetCurrentStep(Enum.GetName(typeof(WaitForDeviceActionActivityStep), WaitForDeviceActionActivityStep.WaitForDevice));
            // Clears a cancel left over from an earlier run, which would otherwise end this wait
            // at once.
            Canceling = false;
            // The comm proxy is set up again for every run.
            InitializeCommProxy();
        }
    }
}
