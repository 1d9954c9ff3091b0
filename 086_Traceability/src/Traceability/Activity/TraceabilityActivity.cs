using System;
using ActivitiesInterface;
using ComponentStrings = Languages.Resources.ComponentStrings;

namespace Traceability.Activity
{
    /// <summary>
    /// Records the programming session in the traceability log of the selected device before its
    /// features are written.
    /// </summary>
    public class TraceabilityActivity : ActivitiesInterface.Activity
    {
        private readonly ITraceabilityActivityContent _activityContent;
        private ITraceabilityController _traceability;

        /// <summary>
        /// Creates a TraceabilityActivity object.
        /// </summary>
        /// <param name="activityContent">The activity content.</param>
        /// <param name="waitForUserInput">true if the activity waits for a user action</param>
        public TraceabilityActivity(ITraceabilityActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        /// <inheritdoc />
        public override string Name
        {
            get { return ComponentStrings.Traceability_Activity_TraceabilityActivity_Name; }
        }

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(TraceabilityActivityStep), TraceabilityActivityStep.StartSession));
        }

        protected override void RunActivity()
        {
            _traceability = new TraceabilityController(_activityContent.CommunicationManager);
            // Attached before the start, which may report at once.
            _traceability.SessionStarted += OnSessionStarted;
            try
            {
                _traceability.StartSession(_activityContent.DevLayer.SelectedDevice,
                                           TraceabilityProgrammerType.Dynamic6Programmer,
                                           _activityContent.WriteAndVerify);
            }
            catch (Exception ex)
            {
                _traceability.SessionStarted -= OnSessionStarted;
                InvokeLoggableEvent(ex.Message, LoggableEventArgs.Levels.Error);
                SessionFailed();
            }
        }

        private void OnSessionStarted(object sender, TraceabilitySessionEventArgs eventArgs)
        {
            _traceability.SessionStarted -= OnSessionStarted;
            if (eventArgs.Success)
                InvokeDone(new SuccessPurpose());
            else
                SessionFailed();
        }

        private void SessionFailed()
        {
            _activityContent.LastExitCode = ExitCode.Failure;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                Enum.GetName(typeof(TraceabilityActivityStep), TraceabilityActivityStep.StartSession),
                Languages.Languages.PrefixWithErrorNumber(ComponentStrings.Traceability_Activity_TraceabilityActivity_Failure));
            FinishAsUnsuccessful();
        }
    }
}
