using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ActivitiesExecutor
{
    /// <summary>
    /// Represents a state machine where each node in the state machine is considered a state
    /// </summary>
    public class StateMachine : IEquatable<StateMachine>
    {
        /// <summary>
        /// This defines the state machine. This is a dictionary where the keys are the unique identifiers of activities and the values are a collection of transition objects
        /// </summary>
        private readonly Dictionary<string, Transition> _transitions;

        /// <summary>
        /// The ID of activity with which execution begins
        /// </summary>
        private string _startActivityId;

        /// <summary>
        /// The IDs of all activities that could lead to an execution completion
        /// </summary>
        private List<string> _finalActivitiesIds;

        /// <summary>
        /// The ID of the activity that will be executed to perform a surprise shutdown of the currently executing activity
        /// </summary>
        private string _shutdownActivityId;

        /// <summary>
        /// Creates a new instance of StateMachine
        /// </summary>
        public StateMachine()
        {
            // Keys are activity IDs compared with the default ordinal string comparer, so IDs
            // differing only in case are distinct activities.
            _transitions = new Dictionary<string, Transition>();
            // An empty start ID means no start activity has been set; StartActivity returns null
            // until one is.
            _startActivityId = string.Empty;
            _finalActivitiesIds = new List<string>();
            // An empty shutdown ID means no shutdown activity has been set; ShutdownActivity
            // returns null until one is.
            _shutdownActivityId = string.Empty;
        }

        /// <summary>
        /// Sets the unique identifier of the activity with which execution should begin
        /// </summary>
        public string StartActivityId
        {
            set
            {
                // The start may be named before its activity is added; StartActivity looks it up
                // when the machine runs and throws if it is not there then.
                _startActivityId = value;
            }
        }

        /// <summary>
        /// Gets start activity and its meta data
        /// </summary>
        public ActivityMetaData StartActivity
        {
            get
            {
                // A start that was never added, or was removed since, makes the lookup below
                // throw ArgumentException.
                if (string.IsNullOrEmpty(_startActivityId)) return null;
                var isFinalActivity = _finalActivitiesIds.Contains(_startActivityId);
                // Finality is computed on each read, so it reflects the final list in force at
                // that moment rather than when the start was set.
                return new ActivityMetaData(_startActivityId, GetTransitionForActivity(_startActivityId).Activity, isFinalActivity);
            }
        }

        /// <summary>
        /// Sets the IDs of all activities that could lead to an execution completion
        /// </summary>
        /// <exception cref="ArgumentNullException">
        ///     Thrown if the list being passed into this property's setter is null.
        /// </exception>
        public List<string> FinalActivitiesIds
        {
            set
            {
                // The IDs may name activities that are added later. The caller's list is kept by
                // reference, so later changes to it change the final set.
                if (value == null) throw new ArgumentNullException("value");
                _finalActivitiesIds = value;
            }
        }

        /// <summary>
        /// Sets the unique identifier of the activity to use to shut down the execution
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if the unique identifier of the shutdown activity is null</exception>
        public string ShutdownActivityId
        {
            set
            {
                // It may be named before the final list is set and before its activity is added.
                // Only a shutdown activity that is also final ends the run after it.
                if (value == null) throw new ArgumentNullException("value");
                _shutdownActivityId = value;
            }
        }

        /// <summary>
        /// Gets shutdown activity and its meta data
        /// </summary>
        public ActivityMetaData ShutdownActivity
        {
            get
            {
                // Like the start activity, the stored ID may refer to an activity removed since it
                // was set, in which case the lookup throws.
                if (string.IsNullOrEmpty(_shutdownActivityId)) return null;
                var isFinalActivity = _finalActivitiesIds.Contains(_shutdownActivityId);
                return new ActivityMetaData(_shutdownActivityId, GetTransitionForActivity(_shutdownActivityId).Activity, isFinalActivity);
            }
        }

        /// <summary>
        /// Gets or sets the culture-specific formatting information for the state machine
        /// </summary>
        public CultureInfo CurrentCultureInfo { get; set; }

        /// <summary>
        /// Gets the current transitions in the state machine
        /// </summary>
        [Obsolete]
        internal Dictionary<string, Transition> Transitions
        {
            // This hands out the live dictionary, so callers can add or remove entries without any
            // of the checks in AddTransition.
            get { return _transitions; }
        }

        /// <summary>
        /// Adds a new activity to the state machine
        /// </summary>
        /// <param name="activityId">The unique identifier for the activity to add</param>
        /// <param name="transition">Information about where execution should proceed after the activity being added has been executed</param>
        /// <exception cref="ArgumentNullException">Thrown if the transition object is null or if the activity ID is undefined.</exception>
        /// <exception cref="InvalidOperationException">
        ///     Thrown if the state machine already has an activity with the specified ID
        /// </exception>
        public void AddTransition(string activityId, Transition transition)
        {
            // Null and empty IDs are both rejected, because an empty ID is what the start and
            // shutdown fields use to mean "not set".
            if (string.IsNullOrEmpty(activityId)) throw new ArgumentNullException("activityId");
            if (transition == null) throw new ArgumentNullException("transition");
            // Registering an ID twice throws instead of overwriting; use ModifyTransition or
            // RemoveActivity to change an existing entry.
            if (_transitions.ContainsKey(activityId)) throw new InvalidOperationException(string.Format(Strings.DuplicateTransition, activityId));
            _transitions.Add(activityId, transition);
        }

        /// <summary>
        /// Modifies an existing transition for an activity in the state machine
        /// </summary>
        /// <param name="currentActivityId">The unique identifier of the activity for which transition details should be modified</param>
        /// <param name="transitionType">The type of transition to modify</param>
        /// <param name="targetActivityId">The unique identifier of the activity to which the execution should proceed</param>
        public void ModifyTransition(string currentActivityId, TransitionType transitionType, string targetActivityId)
        {
            if (string.IsNullOrEmpty(currentActivityId)) throw new ArgumentNullException("currentActivityId");
            if (string.IsNullOrEmpty(targetActivityId)) throw new ArgumentNullException("targetActivityId");
            // Both ends must already be registered, so transitions that point forward are set
            // after all activities are added. An activity may target itself.
            if (!_transitions.ContainsKey(currentActivityId)) throw new ArgumentException(string.Format(Strings.ActivityNotRegistered, currentActivityId));
            if (!_transitions.ContainsKey(targetActivityId)) throw new ArgumentException(string.Format(Strings.ActivityNotRegistered, targetActivityId));
            var currentTransition = GetTransitionForActivity(currentActivityId);
            // The transition object is changed in place, so anyone else holding it sees the new
            // target.
            currentTransition.SetActivityIdForTransition(transitionType, targetActivityId);
        }

        /// <summary>
        /// Removes an activity from the state machine
        /// </summary>
        /// <param name="activityId">The unique identifier of the activity to remove</param>
        /// <exception cref="ArgumentNullException">Thrown if the activity identifier passed in is null</exception>
        /// <exception cref="ArgumentException">Thrown if an activity with the identifier passed in does not exist in the state machine</exception>
        public void RemoveActivity(string activityId)
        {
            if (string.IsNullOrEmpty(activityId)) throw new ArgumentNullException("activityId");
            if (!_transitions.ContainsKey(activityId)) throw new ArgumentException(string.Format(Strings.ActivityNotRegistered, activityId));
            // The entry is removed first, so the loop below cannot clear the removed activity's
            // own links, and a self-reference is dropped along with it. The start, final and
            // shutdown IDs are left as they are.
            _transitions.Remove(activityId);

            //remove references in other transitions
            foreach (var transition in _transitions.Values)
            {
                // Setting null removes the entry in Transition, so GetNextActivity then throws for
                // this transition type instead of going to a missing activity.
                if (transition.OnSuccess == activityId) transition.OnSuccess = null;
                if (transition.OnFailure == activityId) transition.OnFailure = null;
                if (transition.OnSkip == activityId) transition.OnSkip = null;
                if (transition.OnRetry == activityId) transition.OnRetry = null;
                if (transition.OnCancel == activityId) transition.OnCancel = null;
            }
        }

        /// <summary>
        /// Gets the next activity in the workflow given the unique identifier of the current activity and the transition type
        /// </summary>
        /// <param name="currentActivityId">The unique identifier of the current activity</param>
        /// <param name="transitionType">The result of execution that should determine which activity to return</param>
        /// <returns>
        ///     The meta data of the activity that is the target of the given transition type of the current activity
        /// </returns>
        /// <exception cref="ArgumentException">
        ///     Thrown if no target is defined for the transition type or if the current or next
        ///     activity does not exist within the state machine
        /// </exception>
        public ActivityMetaData GetNextActivity(string currentActivityId, TransitionType transitionType)
        {
            var currentTransition = GetTransitionForActivity(currentActivityId);
            // A null result means no target is set for this type; Transition never stores empty
            // strings.
            var nextActivityId = currentTransition.GetActivityIdForTransition(transitionType);
            if (string.IsNullOrEmpty(nextActivityId)) throw new ArgumentException(string.Format(Strings.UnsupportedTransitionType, transitionType, currentActivityId));
            // The target could have been registered through the obsolete Transitions dictionary
            // without checks, so it is looked up again here and throws if absent.
            var transition = GetTransitionForActivity(nextActivityId);
            var isFinalActivity = _finalActivitiesIds.Contains(nextActivityId);
            var nextActivity = transition.Activity;
            return new ActivityMetaData(nextActivityId, nextActivity, isFinalActivity);
        }

        /// <summary>
        /// Determines whether the object passed in is equal to the current one
        /// </summary>
        /// <param name="other">The object against which the current one needs to be compared</param>
        /// <returns>True if the objects are equal; false otherwise</returns>
        public bool Equals(StateMachine other)
        {
            if (other == null) return false;
            var customEqualityComparer = new TransitionEqualityComparer();
            // SequenceEqual compares in enumeration order, which follows insertion and removal
            // history. Machines with the same content built in a different order can compare
            // unequal, and so can final lists holding the same IDs in a different order.
            return
                _transitions.SequenceEqual(other._transitions, customEqualityComparer)
                && _startActivityId == other._startActivityId
                && _finalActivitiesIds.SequenceEqual(other._finalActivitiesIds)
                && _shutdownActivityId == other._shutdownActivityId;
        }

        /// <summary>
        /// Gets the transition corresponding to the activity wit the given activity ID
        /// </summary>
        /// <param name="activityId">The activity ID for which a transition is required</param>
        /// <returns>The requested transition</returns>
        private Transition GetTransitionForActivity(string activityId)
        {
            Transition transition;
            // TryGetValue throws ArgumentNullException for a null ID, so callers passing null get
            // that instead of the not-registered message.
            if (!_transitions.TryGetValue(activityId, out transition)) throw new ArgumentException(string.Format(Strings.ActivityNotRegistered, activityId));
            return transition;
        }

        /// <summary>
        /// Compares two KeyValuePairs from the dictionary containing state machine data
        /// </summary>
        private class TransitionEqualityComparer : IEqualityComparer<KeyValuePair<string, Transition>>
        {
            public bool Equals(KeyValuePair<string, Transition> x, KeyValuePair<string, Transition> y)
            {
                // Transition.Equals compares only the target IDs, so two transitions wrapping
                // different activity instances count as equal.
                if (x.Key.Equals(y.Key) && x.Value.Equals(y.Value)) return true;
                return false;
            }

            public int GetHashCode(KeyValuePair<string, Transition> obj)
            {
                // The hash uses only the key, which agrees with Equals, because equal pairs always
                // have equal keys.
                return obj.Key == null ? 0 : obj.Key.GetHashCode();
            }
        }
    }
}
