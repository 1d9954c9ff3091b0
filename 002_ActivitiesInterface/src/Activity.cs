/*
 * Runs one unit of work and reports how it ended. Run calls the subclass's ResetActivity and then
 * RunActivity, and afterwards sets the shared content's UserAction back to Initial. Subclasses
 * report their outcome through InvokeDone, which raises Done with a purpose object; once Terminate
 * has been called, that purpose is always TerminatedPurpose. A subclass can block with Wait until
 * Pulse is called, and Terminate calls Pulse to release such a wait.
 * WaitForUserToCompleteInteraction uses this wait, and it ends when a storage change leaves
 * UserAction at a value other than Initial.
 */
using System;
using Utility;

namespace ActivitiesInterface
{
    public abstract class Activity : IActivity
    {
        private readonly IActivityContent _activityContent;
        private readonly WaitPulse _waitPulse = new WaitPulse();

        public abstract string Name { get; }

        protected abstract void ResetActivity();
        protected abstract void RunActivity();

        protected Activity(IActivityContent activityContent, bool waitForUserInput, bool ignoreWarnings)
        {
            _activityContent = activityContent;
            WaitForUserInput = waitForUserInput;
            IgnoreWarnings = ignoreWarnings;
        }

        /// <summary>
        /// IgnoreWarnings defaults to false.
        /// </summary>
        protected Activity(IActivityContent activityContent, bool waitForUserInput) : this(activityContent, waitForUserInput, false) { }


        public event EventHandler<StateEventArgs> Done;
        public event EventHandler<LoggableEventArgs> LoggableEvent;

        protected bool WaitForUserInput { get; private set; }
        protected bool IgnoreWarnings { get; private set; }
        protected bool Terminating { get; private set; }

        public void Run()
        {
            ResetActivity();
            RunActivity();

            _activityContent.UserAction = UserAction.Initial;
        }

        public void Terminate()
        {
            Terminating = true;            

            HandleTermination();

            Pulse();
        }

        protected virtual void HandleTermination()
        {
            
        }

        protected bool UserInteractionCompleted()
        {
            return _activityContent.UserAction != UserAction.Initial;
        }

        protected void WaitForUserToCompleteInteraction()
        {
            // UserAction is reset first, so an action left over from earlier does not count as
            // completion on the next storage change.
            _activityContent.UserAction = UserAction.Initial;

            _activityContent.StorageChangedEvent += OnUserInteractionCompleting;
            Wait();
            // The handler is removed after the wait, so later storage changes cannot pulse a wait
            // that belongs to something else.
            _activityContent.StorageChangedEvent -= OnUserInteractionCompleting;
        }

        /// <summary>
        /// Only RetryPurpose and SuccessPurpose leave the failure flag unchanged. Any other
        /// purpose, such as SkipPurpose or TerminatedPurpose, sets it to true, and because of the
        /// |= it stays true for later activities. The flag is set even when Done has no
        /// subscribers.
        /// </summary>
        protected void InvokeDone(IMessagePurpose purpose)
        {
            // An indication of whether or not any previous activity was unsuccessful is passed along
            _activityContent.EarlierActivityFailed |= !(purpose is RetryPurpose || purpose is SuccessPurpose);

            EventHandler<StateEventArgs> done = Done;
            if (done == null) return;

            StateEventArgs stateEventArgs = new StateEventArgs();

            // Termination overrides whatever purpose the caller passed in.
            if (Terminating)
                stateEventArgs.Purpose = new TerminatedPurpose();
            else
                stateEventArgs.Purpose = purpose;

            done(this, stateEventArgs);
        }

        protected void InvokeLoggableEvent(string message)
        {
            InvokeLoggableEvent(message, LoggableEventArgs.Levels.Info);
        }

        protected void InvokeLoggableEvent(string message, LoggableEventArgs.Levels level)
        {
            InvokeLoggableEvent(message, level, LoggableEventArgs.Type.Log);
        }

        /// <summary>
        /// Nothing is built or raised if no one subscribes; the timestamp is the local time.
        /// </summary>
        protected void InvokeLoggableEvent(string message, LoggableEventArgs.Levels level, LoggableEventArgs.Type logType)
        {
            if (LoggableEvent != null)
            {
                LoggableEventArgs logargs = new LoggableEventArgs(message, DateTime.Now, level, logType);
                LoggableEvent(this, logargs);
            }
        }

        protected void Pulse()
        {
            _waitPulse.Pulse();
        }

        protected void Wait()
        {
            // The wait is skipped after termination, because the Pulse from Terminate may already
            // have happened and would not release a later wait.
            if (Terminating == false)
                _waitPulse.Wait();
        }

        /// <summary>
        /// With WaitForUserInput set, this waits for the user's choice and maps it to a purpose:
        /// FailureOk gives SkipPurpose, FailureRetry gives RetryPurpose, FailureCanceled gives
        /// CancelPurpose, and anything else gives FailurePurpose. Without WaitForUserInput, it
        /// reports FailurePurpose at once.
        /// </summary>
        protected void FinishAsUnsuccessful()
        {
            if (WaitForUserInput)
            {
                WaitForUserToCompleteInteraction();

                if (Terminating)
                    InvokeDone(new TerminatedPurpose());

                else
                {
                    if (WaitForUserInput)
                        switch (_activityContent.UserAction)
                        {
                            case UserAction.FailureOk:
                                InvokeDone(new SkipPurpose());
                                break;
                            case UserAction.FailureRetry:
                                InvokeDone(new RetryPurpose());
                                break;
                            case UserAction.FailureCanceled:
                                InvokeDone(new CancelPurpose());
                                break;
                            default:
                                InvokeDone(new FailurePurpose());
                                break;
                        }
                    else
                        InvokeDone(new FailurePurpose());
                }
            }
            else
                InvokeDone(new FailurePurpose());
        }

        /// <summary>
        /// Storage changes that leave UserAction at Initial are ignored, so the wait continues.
        /// </summary>
        private void OnUserInteractionCompleting(object sender, EventArgs e)
        {
            // The user must acknowledge that it is ok to go forward (showing a result)
            if (!(UserInteractionCompleted() == false))
                Pulse();
        }
    }
}
