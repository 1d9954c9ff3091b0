/*
 * Sets the content's ReadDevice to the engineering access level. The request is made only when the
 * device's properties require an access level and AccessControl has at least one level defined;
 * otherwise it succeeds immediately. A requested change completes through the AccessLevelSet
 * event.
 */
using System;
using System.Linq;
using ActivitiesInterface;
using CapabilitiesModule;

namespace DevLayer.Activity
{
    /// <summary>
    /// Loggable activity to set the access level. 
    /// </summary>
    public class SetAccessLevelActivity : ActivitiesInterface.Activity
    {
        private readonly IAccessLevelActivityContent _activityContent;

        /// <summary>
        /// Creates a SetAccessLevelActivity object.
        /// </summary>
        /// <param name="activityContent">The activity content.</param>
        /// <param name="waitForUserInput">true if the activity waits for a user action</param>
        public SetAccessLevelActivity(IAccessLevelActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        /// <inheritdoc />
        public override string Name
        {
            get { return Strings.Message17; }
        }

        protected override void ResetActivity()
        {
            // Marks StartSetAccessLevel as the current step before RunActivity starts.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(AccessLevelActivityStep), AccessLevelActivityStep.StartSetAccessLevel));
        }

        protected override void RunActivity()
        {
            if (_activityContent.ReadDevice.DeviceProperties.AccessLevelRequired)
            {
                if (AccessControl.Levels.Any())
                {
                    // Subscribing before the call means an event raised during SetAccessLevel is
                    // still handled.
                    AccessControl.AccessLevelSet += AccessLevelSet;
                    AccessControl.SetAccessLevel(Strings.EngineeringAccessLevel, _activityContent.ReadDevice.Node);                    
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
        /// complete this activity again. Any event counts as success, because its arguments are not
        /// inspected.
        /// </summary>
        private void AccessLevelSet(object sender, EventArgs e)
        {
            AccessControl.AccessLevelSet -= AccessLevelSet;
            InvokeDone(new SuccessPurpose());
        }
    }
}
