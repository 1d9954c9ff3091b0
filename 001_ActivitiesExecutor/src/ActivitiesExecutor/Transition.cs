using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;

namespace ActivitiesExecutor
{
    /// <summary>
    /// Defines where execution should proceed after an activity has been executed based on the result of that execution
    /// </summary>
    public class Transition : ICloneable, IEquatable<Transition>
    {
        /// <summary>
        /// The dictionary that maintains a mapping of execution results to the unique identifier of the activity to which execution should proceed after executing an activity
        /// </summary>
        private readonly Dictionary<TransitionType, string> _activityIds = new Dictionary<TransitionType, string>();

        /// <summary>
        /// Creates a new Transition instance
        /// </summary>
        /// <param name="activity">The activity instance with which this transition should be associated</param>
        /// <exception cref="ArgumentNullException">Thrown if the activity object passed in is null</exception>
        public Transition(IActivity activity)
        {
            // Every transition must carry an activity; GetNextActivity and the StateMachine start
            // and shutdown accessors rely on Activity being non-null.
            if (activity == null) throw new ArgumentNullException("activity");
            Activity = activity;
        }

        /// <summary>
        /// Gets the activity instance associated with this transition
        /// </summary>
        public IActivity Activity { get; }

        /// <summary>
        /// Gets or sets the unique identifier for the activity to which execution should proceed after the activity executes successfully
        /// </summary>
        public string OnSuccess
        {
            get { return GetActivityIdForTransition(TransitionType.OnSuccess); }
            set { SetActivityIdForTransition(TransitionType.OnSuccess, value); }
        }

        /// <summary>
        /// Gets or sets the unique identifier for the activity to which execution should proceed after the activity executes with a failure
        /// </summary>
        public string OnFailure
        {
            get { return GetActivityIdForTransition(TransitionType.OnFailure); }
            set { SetActivityIdForTransition(TransitionType.OnFailure, value); }
        }

        /// <summary>
        /// Gets or sets the unique identifier for the activity to which execution should proceed if the activity for this transition was cancelled
        /// </summary>
        public string OnCancel
        {
            get { return GetActivityIdForTransition(TransitionType.OnCancel); }
            set { SetActivityIdForTransition(TransitionType.OnCancel, value); }
        }

        /// <summary>
        /// Gets or sets the unique identifier for the activity to which execution should proceed after the activity has been skipped
        /// </summary>
        public string OnSkip
        {
            get { return GetActivityIdForTransition(TransitionType.OnSkip); }
            set { SetActivityIdForTransition(TransitionType.OnSkip, value); }
        }

        /// <summary>
        /// Gets or sets the unique identifier for the activity to which execution should proceed if the activity for this transition needs to be retried
        /// </summary>
        public string OnRetry
        {
            get { return GetActivityIdForTransition(TransitionType.OnRetry); }
            set { SetActivityIdForTransition(TransitionType.OnRetry, value); }
        }

        /// <summary>
        /// Gets the unique identifier of the activity that should be executed after the activity associated with this transition has been executed
        /// </summary>
        /// <param name="transitionType">The transition type for which an ID is required</param>
        /// <returns>
        ///     The ID of the activity that should be executed after the activity associated with this transition has been
        ///     executed
        /// </returns>
        public string GetActivityIdForTransition(TransitionType transitionType)
        {
            string value;
            // A missing entry returns null, never an empty string, because the setter never stores
            // empty strings.
            if (_activityIds.TryGetValue(transitionType, out value)) return value;
            return null;
        }

        /// <summary>
        /// Sets the ID of the activity to which execution should proceed after an activity has been executed
        /// </summary>
        /// <param name="transitionType">The result of activity execution that should determine which activity to execute next</param>
        /// <param name="activityId">The unique identifier of the activity to set as a target of the transition</param>
        public void SetActivityIdForTransition(TransitionType transitionType, string activityId)
        {
            //if target activity is undined, remove the entry, so we have no entry when the activity id is not defined
            if (string.IsNullOrEmpty(activityId))
            {
                // Passing null or an empty string clears the target, which is how RemoveActivity
                // unlinks an activity that has been removed.
                if (_activityIds.ContainsKey(transitionType)) _activityIds.Remove(transitionType);
                return;
            }
            // Existing targets are overwritten silently; no check is made here that the target is
            // registered in any state machine.
            _activityIds[transitionType] = activityId;
        }

        /// <summary>
        /// Creates a copy of the current transition
        /// </summary>
        /// <returns>A copy of the curent transition</returns>
        public object Clone()
        {
            // The copy shares the same activity instance; only the target map is new, so changing
            // the copy's targets does not affect the original.
            return new Transition(Activity)
            {
                OnSuccess = OnSuccess,
                OnFailure = OnFailure,
                OnCancel = OnCancel,
                OnRetry = OnRetry,
                OnSkip = OnSkip
            };
        }

        /// <summary>
        /// Determines whether the object passed in is equal to the current one
        /// </summary>
        /// <param name="other">The object against which the current one needs to be compared</param>
        /// <returns>True if the objects are equal; false otherwise</returns>
        public bool Equals(Transition other)
        {
            if (other == null) return false;
            // Order-insensitive comparison: two transitions with the same targets compare equal
            // regardless of the order in which those targets were set.
            return _activityIds.Count == other._activityIds.Count &&
                   _activityIds.All(kv =>
                   {
                       string otherValue;
                       return other._activityIds.TryGetValue(kv.Key, out otherValue) && otherValue == kv.Value;
                   });
        }
    }
}
