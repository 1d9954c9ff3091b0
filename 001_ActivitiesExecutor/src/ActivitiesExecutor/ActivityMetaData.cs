using ActivitiesInterface;

namespace ActivitiesExecutor
{
    /// <summary>
    /// Contains details about an activity
    /// </summary>
    public class ActivityMetaData
    {
        /// <summary>
        /// Creates a new instance of ActivityMetaData
        /// </summary>
        /// <param name="activityId">Unique identifier of the activity for which this meta data is created</param>
        /// <param name="activity">The activity for which metadata is created</param>
        /// <param name="isFinalActivity">A boolean value to denote whether the current activity is final activity</param>
        public ActivityMetaData(string activityId, IActivity activity, bool isFinalActivity)
        {
            // No argument is validated here; StateMachine always passes a registered ID and the
            // non-null activity from its transition.
            ActivityId = activityId;
            Activity = activity;
            // This is fixed when the object is created. Changing the state machine's final list
            // afterwards does not update metadata already returned.
            IsFinalActivity = isFinalActivity;
        }

        /// <summary>
        /// Gets the ID of the activity for which this ActivityMetaData instance has been created
        /// </summary>
        public string ActivityId { get; private set; }

        /// <summary>
        /// Gets the activity for which this ActivityMetaData instance has been created
        /// </summary>
        public IActivity Activity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the activity is a final activity. Final activities are the ones that denote the completion of execution
        /// </summary>
        public bool IsFinalActivity { get; private set; }
    }
}
