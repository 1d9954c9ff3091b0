/*
 * Turns the result of a communication initialization into the activity's outcome. A cancellation
 * ends the activity with a CancelPurpose and is checked first, so a cancelled run is never
 * reported as a failure even when its Result is false. A false Result sets
 * InitializeCommunicationFailure, writes a verbose log entry and stores the step name with the
 * error message before failing. A true Result ends the activity as a success.
 */
using System;
using System.Globalization;
using ActivitiesInterface;
using CommLayerInterface;
using Languages;

namespace DevLayer.Activity
{
    public class InitializeCommunicationActivity : InitializeCommunicationActivityBase
    {
        public InitializeCommunicationActivity(IInitializeFinalizeCommunicationActivityContent activityContent,
                                               bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
        }

        protected override void OnCommInitializationDone(StatusEventArgs eventArgs)
        {
            if (eventArgs.Cancelled)
            {
                InvokeDone(new CancelPurpose());
                return;
            }

            // Result is a bool, so the default branch handles exactly the true case.
            switch (eventArgs.Result)
            {
                case false:
                    ActivityContent.LastExitCode = ExitCode.InitializeCommunicationFailure;
                    // The log text is looked up with an English culture, so the log stays in
                    // English whatever the user interface language is.
                    InvokeLoggableEvent(Languages.Resources.ComponentStrings.ResourceManager.GetString(ActivitiesInterface.LanguageKeys.COMPONENT_TSL, CultureInfo.CreateSpecificCulture(ActivitiesInterface.LanguageKeys.LANG_ENGLISH)), LoggableEventArgs.Levels.Verbose);


                    // The message shown to the user carries an error-number prefix, and the step
                    // name tells which step failed.
                    ActivityContent.StepAndGuiMessage =
                        new Tuple<string, string>(
                            Enum.GetName(typeof(InitializeFinalizeCommunicationActivityStep),
                                         InitializeFinalizeCommunicationActivityStep.
                                             InitializeCommunication),
                            Languages.Languages.PrefixWithErrorNumber(Languages.Resources.ComponentStrings.DeviceLayer_Activity_InitializeCommunicationActivity_Failure));

                    FinishAsUnsuccessful();
                    break;

                default:
                    InvokeDone(new SuccessPurpose());
                    break;
            }
        }
    }
}
