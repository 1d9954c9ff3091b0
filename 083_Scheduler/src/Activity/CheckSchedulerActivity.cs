using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using Languages;

namespace Scheduler.Activity
{
    /// <summary>
    /// An activity that gets the schedules from the <see cref="ICheckScheduleFileActivityContent"/> and 
    /// checks the given schedules for infinite loops.
    /// </summary>
    public class CheckSchedulerActivity : ActivitiesInterface.Activity
    {
        private readonly ICheckScheduleFileActivityContent _activityContent;

        /// <summary>
        /// Creates a new instance of <see cref="CheckSchedulerActivity"/>.
        /// </summary>
        /// <param name="activityContent">A class implementing <see cref="ICheckScheduleFileActivityContent"/> that is used for retrieving the <see cref="Schedule"/> that shall be checked.</param>
        /// <param name="waitForUserInput">If <see langword="true"/> the execution of the Prozedur at the beginning of this activity an will wait for the user to click the "Start" button before executing the Activity.</param>
        public CheckSchedulerActivity(ICheckScheduleFileActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => SchedulerResources.Activity_CheckScheduler_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(CheckScheduleFileActivityStep), CheckScheduleFileActivityStep.MissingStartMarker));
        }

        protected override void RunActivity()
        {
            // Starts each run from the first step so the reported step is not left over from an
            // earlier run.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(CheckScheduleFileActivityStep), CheckScheduleFileActivityStep.MissingStartMarker));
            // A null or empty set of schedules has nothing to check and counts as success.
            if (_activityContent.Schedules != null && _activityContent.Schedules.Any())
            {
                foreach (var typeSchedule in _activityContent.Schedules)
                {
                    // Stops at the first schedule with an infinite loop: reports which kind of
                    // schedule failed, then finishes unsuccessfully, and skips the remaining
                    // schedules.
                    if (!CheckSchedule(typeSchedule.Value))
                    {
                        CheckSchedule(typeSchedule);
                        CheckSchedule(false);
                        return;
                    }
                }
            }

            CheckSchedule(true);
        }

        private void CheckSchedule(KeyValuePair<ScheduleFileTypes, Schedule> typeSchedule)
        {
            // Loop schedules and normal schedules report different steps, so the user can see
            // which file holds the loop.
            var step = typeSchedule.Key == ScheduleFileTypes.LoopSchedule
                ? CheckScheduleFileActivityStep.InfiniteLoopsInLoopSchedule
                : CheckScheduleFileActivityStep.InfiniteLoopsInSchedule;
            // The exit code and GUI message are set before the activity finishes, so they are in
            // place when failure is signalled.
            _activityContent.LastExitCode = ExitCode.Error;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(CheckScheduleFileActivityStep), step), Languages.Languages.PrefixWithErrorNumber(Languages.Resources.ComponentStrings.Scheduler_Activity_CheckSchedulerFileActivity_InfiniteLoop));
            // Logged at Info level although the activity ends in error.
            InvokeLoggableEvent(Languages.Languages.PrefixWithErrorNumber(Languages.Resources.ComponentStrings.Scheduler_Activity_CheckSchedulerFileActivity_InfiniteLoop), LoggableEventArgs.Levels.Info);
        }

        private void CheckSchedule(bool success)
        {
            if (success)
            {
                // Success and failure end the activity in different ways; exactly one of them must
                // run on each path through RunActivity.
                InvokeDone(new SuccessPurpose());
            }
            else
            {
                FinishAsUnsuccessful();
            }
        }

        /// <summary>
        /// Checks the given schedule for infinite loops (a <see cref="BeginForItem"/> with a <see cref="BeginForItem.MaxCount"/> of 0).
        /// </summary>
        /// <param name="schedule">The <see cref="Schedule"/> to check.</param>
        /// <returns><see langword="false"/> if the <paramref name="schedule"/> contains an infinite loop, <see langword="true"/> otherwise.</returns>
        private bool CheckSchedule(Schedule schedule) => schedule.ScheduleItems.All(x => !(x is BeginForItem item && item.MaxCount == 0));
    }
}
