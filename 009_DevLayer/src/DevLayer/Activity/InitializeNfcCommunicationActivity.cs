/*
 * Judges the outcome of an NFC communication initialization and records which memory banks have
 * invalid dirty bits. A Success StatusResult in the extended event args overrides a false Result
 * and supplies the memory bank id list. A cancellation is checked only after that list is stored.
 * A true result leads to success; anything else sets InitializeNfcFailure, logs the failure and
 * stores the step and message before failing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ActivitiesInterface;
using CommLayerInterface;
using DeviceLayerInterface;
using Languages;

namespace DevLayer.Activity
{
    public class InitializeNfcCommunicationActivity : InitializeCommunicationActivityBase
    {
        public InitializeNfcCommunicationActivity(IInitializeFinalizeCommunicationActivityContent activityContent,
                                                  bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
        }

        protected override void OnCommInitializationDone(StatusEventArgs eventArgs)
        {
            var result = eventArgs.Result;

            // The list starts empty on every completion, so a failed or non-extended result never
            // leaves a list from an earlier run.
            ActivityContent.InvalidDirtyBitsMemoryBanks = new List<ushort>();

            var statusEventArgs = eventArgs as InitializeFinalizeStatusEventArgs;

            if (statusEventArgs != null)
            {
                if (statusEventArgs.StatusResult.Equals(StatusResultValue.Success))
                {
                    ActivityContent.InvalidDirtyBitsMemoryBanks = statusEventArgs.MemoryBankIds;

                    // For example, Result false with StatusResult Success still ends the activity
                    // as a success, unless it was cancelled.
                    result = true;
                }
            }

            // A cancelled run keeps any bank list stored above but reports neither success nor
            // failure.
            if (eventArgs.Cancelled)
            {
                InvokeDone(new CancelPurpose());
                return;
            }

            if (result)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            ActivityContent.LastExitCode = ExitCode.InitializeNfcFailure;
            InvokeLoggableEvent(Languages.Resources.ComponentStrings.ResourceManager.GetString(ActivitiesInterface.LanguageKeys.COMPONENT_TSL, CultureInfo.CreateSpecificCulture(ActivitiesInterface.LanguageKeys.LANG_ENGLISH)), LoggableEventArgs.Levels.Verbose);

            // The message is the text of resource value 26 rather than a prefixed language string.
            ActivityContent.StepAndGuiMessage = new Tuple<string, string>(
                Enum.GetName(typeof(InitializeFinalizeCommunicationActivityStep),
                             InitializeFinalizeCommunicationActivityStep.InitializeCommunication),
                ResourceAccess.GetIntValue(26).ToString());


            FinishAsUnsuccessful();
        }
    }
}
