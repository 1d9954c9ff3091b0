/*
 * Resets the access level of the content's ReadDevice. The reset is requested only when the
 * device's properties require an access level and AccessControl has at least one level defined;
 * otherwise the activity succeeds at once. When a reset is requested, completion comes through the
 * AccessLevelSet event.
 */
using System;
using System.Linq;
using ActivitiesInterface;
using CapabilitiesModule;

namespace DevLayer.Activity
{
    /// <summary>
    /// Loggable activity to reset the access level. 
    /// </summary>
    public class ResetAccessLevelActivity : ActivitiesInterface.Activity
    {
        private readonly IAccessLevelActivityContent _activityContent;

        /// <summary>
        /// Creates a ResetAccessLevelActivity object.
        /// </summary>
        /// <param name="activityContent">The activity content.</param>
        /// <param name="waitForUserInput">true if the activity waits for a user action</param>
        public ResetAccessLevelActivity(IAccessLevelActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        /// <inheritdoc />
        public override string Name
        {
            get { return Strings.Message15; }
        }

        protected override void ResetActivity()
        {
            // Marks StartResetAccessLevel as the current step before RunActivity starts.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(AccessLevelActivityStep), AccessLevelActivityStep.StartResetAccessLevel));
        }

        protected override void RunActivity()
        {
            if(_activityContent.ReadDevice.DeviceProperties.AccessLevelRequired)
            {
                if (AccessControl.Levels.Any())
                {
                    // Subscribing before the call means an event raised during ResetAccessLevel is
                    // still handled.
                    AccessControl.AccessLevelSet += AccessLevelSet;
                    AccessControl.ResetAccessLevel(_activityContent.ReadDevice.Node);
                }
                else
                {
                    InvokeDone(new SuccessPurpose());
                }
            }
            else
            {
                InvokeDone(new SuccessPurpose());
            }
        }

        /// <summary>
        /// Unsubscribes first, so later AccessLevelSet events from the shared AccessControl cannot
        /// finish this activity again. The event arguments are not inspected, so any event counts
        /// as success.
        /// </summary>
        private void AccessLevelSet(object sender, EventArgs e)
        {
            AccessControl.AccessLevelSet -= AccessLevelSet;
            InvokeDone(new SuccessPurpose());
        }
    }
}
