/*
 * Runs only when CommissionAll, MultipleDeviceConfiguring and WriteAndVerify are all set;
 * otherwise it succeeds at once without looking at any device. When it runs, it reads the physical
 * device list from the device layer and compares every entry with the first. A mismatch or an
 * empty list goes through ComparisonFailed, which stores the exit code and step/message on the
 * activity content. Depending on termination and user input, it then ends with a terminated,
 * failure, cancel or retry purpose.
 */
using ActivitiesInterface;

using DeviceLayerInterface;

using NetworkLayout;

using System;
using System.Linq;
using System.Text;

namespace DevLayer.Activity
{
    /// <summary>
    /// This activity checks that all physical devices have the display name
    /// and version of the first device found.
    /// </summary>
    /// <seealso cref="IIdenticalDeviceComparisonActivityContent"/>
    /// <seealso cref="IdenticalDeviceComparisonActivityStep"/>
    public class IdenticalDeviceComparisonActivity : ActivitiesInterface.Activity
    {
        private readonly IIdenticalDeviceComparisonActivityContent _activityContent;

        /// <summary>
        ///     Constructor of activity
        /// </summary>
        /// <param name="activityContent">The content needed to execute this activity</param>
        /// <param name="waitForUserInput">User input is required</param>
        public IdenticalDeviceComparisonActivity(IIdenticalDeviceComparisonActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        /// <summary>
        /// The name of the activity
        /// </summary>
        public override string Name
        {
            get { return Strings.WorkflowComponent_Activity_IdenticalDeviceComparison; }
        }

        /// <summary>
        /// the activity reset
        /// </summary>
        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(IdenticalDeviceComparisonActivityStep), IdenticalDeviceComparisonActivityStep.IdenticalDeviceComparison));
        }

        /// <summary>
        /// Runs the comparison of the physical devices
        /// </summary>
        protected override void RunActivity()
        {
            var commissionAll = _activityContent.CommissionAll;
            var multipleDeviceConfiguring = _activityContent.MultipleDeviceConfiguring;
            var writeAndVerify = _activityContent.WriteAndVerify;

            // Any single flag being false skips the comparison, for example CommissionAll and
            // WriteAndVerify true but MultipleDeviceConfiguring false.
            if ((!commissionAll) || (!multipleDeviceConfiguring) || (!writeAndVerify))
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            var physicalDevices = _activityContent.DevLayer.GetPhysicalDevices();

            IDevice comparableDevice = null;

            if (physicalDevices != null && physicalDevices.Count > 0)
            {
                comparableDevice = physicalDevices[0];
                // All includes the first device, which matches itself, so a single device passes.
                // For example, three devices with the same DisplayName fail the check if the third
                // reports a different Version.
                if (physicalDevices.All(x=>x.DisplayName.Equals(comparableDevice.DisplayName) && x.Version.Equals(comparableDevice.Version)))
                {
                    InvokeDone(new SuccessPurpose());
                }
                else
                {
                    // The log text is fetched in en-US culture, while the message passed to
                    // ComparisonFailed comes from the localized resources with an error number
                    // prefix.
                    InvokeLoggableEvent(Languages.Resources.ComponentStrings.ResourceManager.GetString("IdenticalDeviceComparison_Activity_DevicesNotTheSame", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")),
                       LoggableEventArgs.Levels.Informative);

                    //when there is multiple infrastructure devices present, but they don't have the same device data. 
                    ComparisonFailed(IdenticalDeviceComparisonActivityStep.DevicesNotTheSame, ExitCode.DevicesAreNotTheSame,
                    Languages.Languages.PrefixWithErrorNumber(Languages.Resources.WorkflowStrings.IdenticalDeviceComparison_Activity_DevicesNotTheSame));
                }

                
            }
            else
            {
                InvokeLoggableEvent(Languages.Resources.ComponentStrings.ResourceManager.GetString("IdenticalDeviceComparison_Activity_DevicesNotFound", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")),
              LoggableEventArgs.Levels.Informative);

                // A null or empty device list is reported as CommunicationError, not
                // DevicesAreNotTheSame.
                ComparisonFailed(IdenticalDeviceComparisonActivityStep.DevicesNotFound, ExitCode.CommunicationError,
                  Languages.Languages.PrefixWithErrorNumber(Languages.Resources.ComponentStrings.DeviceLayer_Activity_IdentifyDeviceActivity_NoDeviceFound));
            }
          
        }

        private void ComparisonFailed(IdenticalDeviceComparisonActivityStep step, ExitCode code, string logMessage)
        {
            _activityContent.LastExitCode = code;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(IdenticalDeviceComparisonActivityStep), step), logMessage);

            // With user input enabled this waits for the user before any purpose is chosen, so
            // UserAction is read only after the interaction.
            if (WaitForUserInput)
            {
                WaitForUserToCompleteInteraction();
            }

            // Termination is checked first, so it takes precedence over failure, cancel and retry.
            if (Terminating)
            {
                InvokeDone(new TerminatedPurpose());
                return;
            }

            // Without user input the outcome is Failure whenever the activity is not terminating.
            if (!WaitForUserInput)
            {
                InvokeDone(new FailurePurpose());
                return;
            }

            if (_activityContent.UserAction == UserAction.Cancel)
            {
                InvokeDone(new CancelPurpose());
                return;
            }

            // Any user action other than Cancel leads to a RetryPurpose.
            InvokeDone(new RetryPurpose());
        }
    }
}
