/*
 * Checks, when asked to, that the device being written to matches the device named in the loaded
 * feature config file. `RunActivity` compares the write device's `DisplayName` with the file's
 * `DeviceName`. A match, or a disabled check, ends the activity with success. A mismatch records
 * an exit code and the mismatch step, then finishes through `AfterDoneWaitCallback`, which may
 * block for the user's answer before choosing a purpose.
 */
using ActivitiesInterface;
using System;

namespace FeaturesHandler.Activity
{
    public class CheckIfDeviceMatchesFileActivity : ActivitiesInterface.Activity
    {
        private readonly ICheckIfDeviceMatchesFileActivityContent _activityContent;

        public CheckIfDeviceMatchesFileActivity(ICheckIfDeviceMatchesFileActivityContent activityContent, bool waitForUserInput)
           : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get
            {
                return Strings.ResourceText01;
            }
        }

        protected override void ResetActivity()
        {
            // The step is stored by its enum member name, obtained with `Enum.GetName`, so the
            // check step is current again after a reset.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(CheckIfDeviceMatchesFileActivityStep), CheckIfDeviceMatchesFileActivityStep.CheckDeviceMatchesFile));
        }

        protected override void RunActivity()
        {
            // When `CheckDeviceModel` is false, no comparison is made and control falls through to
            // the success at the end.
            if (_activityContent.CheckDeviceModel)
            {
                if (IsDeviceMatching)
                {
                    AfterDoneCallback(new SuccessPurpose());
                    return;
                }
                else
                {
                    // The exit code and mismatch step are set before the wait, so they are in
                    // place while the user is asked.
                    _activityContent.LastExitCode = ExitCode.DeviceDoesNotMatchFile;
                    _activityContent.SetCurrentStep(Enum.GetName(typeof(CheckIfDeviceMatchesFileActivityStep), CheckIfDeviceMatchesFileActivityStep.DeviceDoesNotMatchFile));
                    AfterDoneWaitCallback();
                    return;
                }
            }

            AfterDoneCallback(new SuccessPurpose());
        }

        private void AfterDoneCallback(IMessagePurpose purpose)
        {
            InvokeDone(purpose);
        }

        private void AfterDoneWaitCallback()
        {
            // Without user input there is no wait: `Terminating` alone picks between terminated
            // and failure.
            if (!WaitForUserInput)
            {
                if (Terminating)
                {
                    InvokeDone(new TerminatedPurpose());
                    return;
                }
                else
                {
                    InvokeDone(new FailurePurpose());
                    return;
                }
            }

            WaitForUserToCompleteInteraction();

            // `Terminating` is checked after the wait, so termination outranks whatever the user
            // chose.
            if (Terminating)
            {
                InvokeDone(new TerminatedPurpose());
                return;
            }

            // Any `UserAction` other than `Cancel` is treated as a retry.
            if (_activityContent.UserAction == UserAction.Cancel)
            {
                InvokeDone(new CancelPurpose());
                return;
            }
            else
            {
                InvokeDone(new RetryPurpose());
                return;
            }
        }

        private bool IsDeviceMatching
        {
            get
            {
                // Plain string equality: it is case-sensitive, and two null names count as a
                // match.
                return _activityContent.WriteDevice.DisplayName == _activityContent.FeatureConfigFileData.DeviceInfo.DeviceName;
            }
        }
    }
}
