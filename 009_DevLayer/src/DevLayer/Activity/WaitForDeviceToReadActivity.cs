using System;
using ActivitiesInterface;
using CommLayerInterface;
using Utility;
using Languages;

namespace DevLayer.Activity
{
    /// <summary>
    /// Activity that waits for the device to read
    /// </summary>
    public class WaitForDeviceToReadActivity : WaitForDeviceActivity
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="activityContent">Activity Content</param>
        /// <param name="waitForUserInput">true if this activity waits for user action</param>
        public WaitForDeviceToReadActivity(IWaitForDeviceActivityBaseContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {       
        }

        /// <inheritdoc />
        public override string Name
        {
            get { return Strings.Message23;}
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
