/*
 * Marks which memory banks of the write device should be written, using the communication layer's
 * dirty-bytes support. When the node lacks that support, the activity simply succeeds. Otherwise
 * it gathers the banks of every feature's script handlers and the banks of the selected features.
 * It then checks that leaving unselected banks out would not leave an invalid bank behind, and
 * sends both lists through the proxy. A leftover invalid bank, or any non-success result from the
 * proxy, becomes a step name, exit code and message in the content before the activity fails.
 */
using ActivitiesInterface;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface;
using FeaturesHandler.Export.Feature;
using FeaturesHandler.DataHandler;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    public class SetFeatureWriteFlagsActivity : ActivitiesInterface.Activity
    {
        private readonly ISetFeatureWriteFlagsActivityContent _activityContent;
        /// <summary>
        /// Created anew on each run from the content's communication manager and reused by
        /// SetWriteFlags.
        /// </summary>
        private DirtyBytesProxy _proxy;

        public SetFeatureWriteFlagsActivity(ISetFeatureWriteFlagsActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => Strings.ResourceText19;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(nameof(SetFeatureWriteFlagsActivityStep.Initialisation));
        }

        protected override void RunActivity()
        {
            _proxy = new DirtyBytesProxy(_activityContent.CommunicationManager);

            if (_proxy.DirtyBytesSupported(_activityContent.WriteDevice.Node))
            {
                List<UInt16> invalidDirtyBitsMemoryBanks = _activityContent.InvalidDirtyBitsMemoryBanks;

                GetWritableMemoryBanks(out List<UInt16> writableMemoryBanks, out List<UInt16> featMembanks);

                // HashSet.SetEquals ignores order and duplicates. When the selected features cover
                // every bank, no bank is left out, so the invalid-bank check is skipped. With no
                // device features, both lists are empty and also match.
                if (new HashSet<UInt16>(writableMemoryBanks.ToList()).SetEquals(featMembanks))
                {
                    SetWriteFlags(writableMemoryBanks, featMembanks);
                    return;
                }
                // Finds the invalid banks that no selected feature covers. For example, writable
                // {1,2,3}, selected {1,2} and invalid {3} gives {3} and a failure, while invalid
                // {2} gives nothing and the write goes ahead.
                IEnumerable<UInt16> result = invalidDirtyBitsMemoryBanks.Except(featMembanks.Distinct());

                // Any leftover bank ends the activity as a failure before anything is written: a
                // write of the selected features would leave that bank invalid.
                if (result.Any())
                {
                    SetActivityStepPrintMessage(SetFeatureWriteFlagsActivityStep.Error, ActivitiesInterface.ExitCode.Failure, Strings.SetFeatureWriteFlagsActivity_RunActivity_Failed);
                    return;
                }
                SetWriteFlags(writableMemoryBanks, featMembanks);

                return;
            }

            InvokeDone(new SuccessPurpose());
        }


        /// <summary>
        /// Only the first DeviceFeatures entry is walked. A bank shared by several script handlers
        /// is added once per handler, so both lists can hold duplicates.
        /// </summary>
        private void GetWritableMemoryBanks(out List<ushort> writableMemoryBanks, out List<ushort> featMembanks)
        {
            writableMemoryBanks = new List<ushort>();
            featMembanks = new List<ushort>();
            if (_activityContent.DeviceFeatures.Any())
            {
                foreach (IMasterFeatureHandler masterFeatureHandler in _activityContent.DeviceFeatures.First().Value)
                {
                    foreach (IFeatureInfo featureInfo in masterFeatureHandler.FeatureInfos)
                    {
                        foreach (IScriptDataHandler scriptDataHandler in featureInfo.DataHandlerFacade.ScriptHandlers)
                        {
                            writableMemoryBanks.AddRange(scriptDataHandler.FeatureMemoryBanks);
                            // Every feature adds to the writable list, but only selected features
                            // add to the feature list.
                            if (featureInfo.Selected)
                            {
                                featMembanks.AddRange(scriptDataHandler.FeatureMemoryBanks);
                            }
                        }
                    }
                }
            }
        }

        private void SetWriteFlags(List<UInt16> writableMemoryBanks, List<UInt16> featMembanks)
        {
            // The selected banks are passed first and the full writable list second.
            CommLayerInterface.Result result = _proxy.SetMemorybanksToWrite(_activityContent.WriteDevice.Node, featMembanks, writableMemoryBanks);

            if (result != CommLayerInterface.Result.Success)
            {
                GetResult(result);
                return;
            }
            InvokeDone(new SuccessPurpose());
        }

        private void GetResult(CommLayerInterface.Result result)
        {
            // Maps each proxy result to the step, exit code and message that are reported. Results
            // not named here fall to the Error step with an Unknown exit code.
            switch (result)
            {
                case CommLayerInterface.Result.CommunicationFailure:
                    SetActivityStepPrintMessage(SetFeatureWriteFlagsActivityStep.Initialisation, ActivitiesInterface.ExitCode.CommunicationFailure, Strings.SetFeatureWriteFlagsActivity_RunActivity_Communication_failure);
                    break;
                case CommLayerInterface.Result.NotSupported:
                    SetActivityStepPrintMessage(SetFeatureWriteFlagsActivityStep.SelectedFeaturesByteManagement, ActivitiesInterface.ExitCode.FailureByUser, Strings.SetFeatureWriteFlagsActivity_RunActivity_Fail);
                    break;
                case CommLayerInterface.Result.TimedOut:
                    SetActivityStepPrintMessage(SetFeatureWriteFlagsActivityStep.UnhandledResponses, ActivitiesInterface.ExitCode.Timeout, Strings.SetFeatureWriteFlagsActivity_RunActivity_Timeout);
                    break;
                default:
                    SetActivityStepPrintMessage(SetFeatureWriteFlagsActivityStep.Error, ActivitiesInterface.ExitCode.Unknown, Strings.SetFeatureWriteFlagsActivity_RunActivity_Failed);
                    break;
            }
        }


        private void SetActivityStepPrintMessage(SetFeatureWriteFlagsActivityStep step, ActivitiesInterface.ExitCode code, string logMessage)
        {
            // The exit code and step message are stored before FinishAsUnsuccessful, so they are
            // already set when the activity is reported as finished.
            _activityContent.LastExitCode = code;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(SetFeatureWriteFlagsActivityStep), step), logMessage);
            FinishAsUnsuccessful();
        }
    }
}
