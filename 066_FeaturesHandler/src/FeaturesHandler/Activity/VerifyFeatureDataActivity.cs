/*
 * Verifies data already written to devices, one master feature handler at a time, and turns the
 * collected results into the activity's exit code and step. RunActivity keeps the handlers whose
 * first feature matches a written feature, hooks their events and starts the first one. Each
 * handler's ActionDone raises ResultDelegate, which stores that handler's results and starts the
 * next node of the linked list, so handlers run strictly in list order. After the last node,
 * VerifyDone unhooks the events and ends the activity as success, as an incomplete verify, or with
 * a report of errors and failures.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ActivitiesInterface;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics;
using FeaturesHandler.DataHandler;
using FeaturesHandler.MasterFeatureHandler;
using NetworkLayout;
using Utility;
using Languages.Resources;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Overrides the base Activity hooks ResetActivity and RunActivity; a run ends either through
    /// InvokeDone on success or through SetStep, which calls FinishAsUnsuccessful.
    /// </summary>
    public class VerifyFeatureDataActivity : ActivitiesInterface.Activity
    {
        /// <summary>
        /// The same object given to the base constructor, kept under its specific interface to
        /// reach the verify flag, the device features and the exit code.
        /// </summary>
        private readonly IVerifyFeatureDataActivityContent _activityContent;
        /// <summary>
        /// Handlers to verify, in the order they run; rebuilt from DeviceFeatures on each run.
        /// </summary>
        private LinkedList<IMasterFeatureHandler> _featuresWrittenToDevicesHandlers;
        /// <summary>
        /// Node of the handler now verifying; ResultDelegate reads its Next to choose what runs
        /// after it.
        /// </summary>
        private LinkedListNode<IMasterFeatureHandler> _currentFeatureHandler;
        /// <summary>
        /// Results of every handler in the current run; stays null until the first handler reports,
        /// and VerifyDone treats null as nothing failed.
        /// </summary>
        private List<ResultEventArgs> _results;

        public VerifyFeatureDataActivity(IVerifyFeatureDataActivityContent activityContent, bool waitForUserInput) : base(
            activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => Strings.ResourceText23;

        protected override void ResetActivity()
        {
            // Puts the activity's step back to Verify before a run.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(VerifyFeatureDataActivityStep),
            VerifyFeatureDataActivityStep.Verify));
        }

        protected override void RunActivity()
        {
            // Verification runs only when write-and-verify is on and there is both something
            // written and some device feature to check.
            if (_activityContent.WriteAndVerify && _activityContent.FeaturesWrittenToDevice.Any() &&
                _activityContent.DeviceFeatures.Any())
            {
                _featuresWrittenToDevicesHandlers = new LinkedList<IMasterFeatureHandler>();

                // filter devices
                foreach (var device in _activityContent.DeviceFeatures)
                {
                    foreach (var masterFeatureHandler in device.Value)
                    {
                        // A handler is kept when the feature id of its first FeatureInfo matches
                        // any written feature; it is added once even if it matches several written
                        // features.
                        if (_activityContent.FeaturesWrittenToDevice.Any(fi =>
                            fi.Feature.FeatureId.Equals(
                            masterFeatureHandler.FeatureInfos.First()?.Feature.FeatureId)))
                        {
                            _featuresWrittenToDevicesHandlers.AddLast(masterFeatureHandler);
                        }
                    }
                }

                // Events are hooked for every FeatureInfo of each kept handler before any verify
                // starts.
                foreach (var featureHandler in _featuresWrittenToDevicesHandlers)
                {
                    foreach (var fi in featureHandler.FeatureInfos)
                    {
                        InitializeFeatureInfo(featureHandler, fi);
                    }
                }

                // First
                var feat = _featuresWrittenToDevicesHandlers.First;
                // The list is empty when no handler matched, so VerifyDone runs at once with
                // _results null and the result is Success.
                if (feat != null)
                {
                    InitializeHandlersAndStartVerify(feat);
                }
                else
                {
                    VerifyDone();
                }
            }
            else if (!_activityContent.WriteAndVerify)
            {
                // With write-and-verify off there is nothing to check, so the activity ends as
                // successful.
                InvokeDone();
            }
            else
            {
                // Reached when write-and-verify is on but either collection is empty: the case is
                // logged and the activity finishes unsuccessfully with NoFeatureSelected, using
                // its numeric value as the message.
                _activityContent.LastExitCode = ExitCode.NoFeatureSelected;
                InvokeLoggableEvent(
                    ComponentStrings.ResourceManager.GetString(StringResolver.GetString(29302),
                        CultureInfo.CreateSpecificCulture(StringResolver.GetString(32381))),
                    LoggableEventArgs.Levels.Full);
                SetStep(VerifyFeatureDataActivityStep.Verify, ExitCode.NoFeatureSelected,
                    ((int)ExitCode.NoFeatureSelected).ToString());
            }
        }

        /// <summary>
        /// Logs and keeps the results of the group just verified, then verifies the next group or
        /// ends the verify.
        /// </summary>
        private void ResultDelegate(object sender, MasterFeatureHandlerResultEventArgs masterResultEventArgs)
        {
            // Results are cleared only when the first node reports, so a new run does not keep the
            // previous run's results, while later nodes append to the same list.
            if (_currentFeatureHandler == _featuresWrittenToDevicesHandlers.First)
            {
                _results = new List<ResultEventArgs>();
            }

            foreach (var resultEventArgs in masterResultEventArgs.ResultEventArgs)
            {
                InvokeLoggableEvent(
                    string.Format(
                        Strings.ResourceText21,
                        resultEventArgs.Message, resultEventArgs.CommunicationAction,
                        resultEventArgs.FeatureName), LoggableEventArgs.Levels.Standard);
                _results.Add(resultEventArgs);
            }

            // Chaining through the finished node's Next runs handlers one after another; the last
            // node falls through to VerifyDone.
            var next = _currentFeatureHandler.Next;
            if (next != null)
            {
                InitializeHandlersAndStartVerify(next);
                return;
            }

            VerifyDone();
        }

        private void InitializeFeatureInfo(IMasterFeatureHandler masterFeatureHandler, IFeatureInfo featureInfo)
        {
            // This runs once per FeatureInfo of the handler, so removing before adding keeps a
            // single subscription; otherwise a handler with three FeatureInfos would raise
            // ResultDelegate three times per finish.
            masterFeatureHandler.ActionDone -= ResultDelegate;
            masterFeatureHandler.ActionDone += ResultDelegate;
            // Only the finished notice is hooked, to HandlerFinished; the second slot is passed
            // null.
            masterFeatureHandler.SetDataHandlerFacadeEvents(featureInfo, null, HandlerFinished);
        }


        private void InitializeHandlersAndStartVerify(LinkedListNode<IMasterFeatureHandler> featureHandler)
        {
            var validateMessage = "";
            // Lists the selected, non-software-only features as FeatureId_FeatureIdExtension, one
            // per line; features 12 and 40 with extensions A and B give "12_A" and "40_B" on two
            // lines.
            var featureStr = string.Join(Environment.NewLine,
                 featureHandler.Value.FeatureInfos.Where(fi => !fi.IsSoftwareOnlyFeature && fi.Selected).Select(info => string.Format("{0}_{1}", info.Feature.FeatureId, info.FeatureSettings.FeatureIdExtension)).ToArray());

            // validate nodes in network with loaded project
            if (featureStr.Any())
            {
                // Entered only when the joined string is non-empty; with no qualifying feature
                // nothing is logged and no ErrorMessage handlers are hooked, but the handler still
                // runs below.
                var networkDevices = GetNetworkDevices();
                // The log names the features and target node, then the node's 1-based position
                // among the distinct addresses of all handlers to verify, with their count, such
                // as position 2 of 3.
                validateMessage =
                    string.Format(ComponentStrings.FeaturesHandler_Activity_VerifyFeatureDataActivity_DeviceWillBeVerified, featureStr, GetFirstTargetAddress(featureHandler.Value)) +
                    string.Format(ComponentStrings.FeaturesHandler_Activity_VerifyFeatureDataActivity_AccordingAddressRowWasFoundInProject, GetIndex(featureHandler.Value, networkDevices), networkDevices.Count);
                InvokeLoggableEvent(validateMessage, LoggableEventArgs.Levels.Standard);

                using (var fi = featureHandler.Value.FeatureInfos.GetEnumerator())
                    while (fi.MoveNext())
                    {
                        fi.Current.DataHandlerFacade.ErrorMessage += OnErrorReceived;
                    }
            }

            // Set before the handler starts, because ResultDelegate uses this node to find the
            // next one when ActionDone is raised.
            _currentFeatureHandler = featureHandler;

            // First
            _currentFeatureHandler.Value.HandleFeatureInfos(ReadWriteStatus.Verify, false,
                _activityContent.WriteAndVerify, false, true);
        }

        private string GetFirstTargetAddress(IMasterFeatureHandler featureHandler)
        {
            // FttOsdh features take their node from the first script handler of the
            // DataHandlerFacade; all others use the FeatureInfo's own ScriptHandler. The result is
            // the node address followed by its name formatted through the resource string.
            if (featureHandler.FeatureInfos.First().Feature.FeatureId == FeatureSet.FttOsdh.FeatureId)
                return featureHandler.FeatureInfos.First().DataHandlerFacade.ScriptHandlers.First().ReadNode.Address +
                       string.Format(ComponentStrings.FeaturesHandler_Activity_VerifyFeatureDataActivity_nodeName, featureHandler.FeatureInfos.First().DataHandlerFacade.ScriptHandlers.First().ReadNode.Name);
            else
                return featureHandler.FeatureInfos.First().ScriptHandler.ReadNode.Address +
                       string.Format(ComponentStrings.FeaturesHandler_Activity_VerifyFeatureDataActivity_nodeName, featureHandler.FeatureInfos.First().ScriptHandler.ReadNode.Name);
        }

        private HashSet<NetworkAddress> GetNetworkDevices()
        {
            // Uses the same address choice as GetFirstTargetAddress on each handler's first
            // FeatureInfo; equal addresses count once, so the count can be lower than the number
            // of handlers.
            HashSet<NetworkAddress> result = new HashSet<NetworkAddress>();
            using (var it = this._featuresWrittenToDevicesHandlers.GetEnumerator())
            while (it.MoveNext())
            {
                result.Add(it.Current.FeatureInfos.First().Feature.FeatureId == FeatureSet.FttOsdh.FeatureId ? it.Current.FeatureInfos.First().DataHandlerFacade.ScriptHandlers.First().ReadNode.Address : it.Current.FeatureInfos.First().ScriptHandler.ReadNode.Address);
            }
            return result;
        }

        private int GetIndex(IMasterFeatureHandler featureHandler, HashSet<NetworkAddress> networkDevices)
        {
            // Pairs each set entry with its enumeration index and matches by reference, since the
            // casts to object skip any Equals override; the index is made 1-based, so the first
            // entry gives 1.
            return networkDevices.Select((item, idx) => new { item, idx}).First(x=> (object)x.item ==
            (object)(featureHandler.FeatureInfos.First().Feature.FeatureId == FeatureSet.FttOsdh.FeatureId
            ? featureHandler.FeatureInfos.First().DataHandlerFacade.ScriptHandlers.First().ReadNode.Address
            : featureHandler.FeatureInfos.First().ScriptHandler.ReadNode.Address)).idx + 1;
        }


        private void OnErrorReceived(object sender, ResultEventArgs e)
        {
            // Error messages from the data handler facades are logged at the Extended level.
            InvokeLoggableEvent(e.Message, LoggableEventArgs.Levels.Extended);
        }

        private void VerifyDone()
        {
            // Unhooks the error and ActionDone handlers from every kept handler so they stop
            // calling into this activity once the verify ends; facades that are null are skipped.
            foreach (var featureHandler in _featuresWrittenToDevicesHandlers)
            {
                foreach (var fi in featureHandler.FeatureInfos)
                {
                    if (fi.DataHandlerFacade != null)
                    {
                        fi.DataHandlerFacade.ErrorMessage -= OnErrorReceived;
                    }
                }
                featureHandler.ActionDone -= ResultDelegate;
            }

            InvokeLoggableEvent(Strings.ResourceText22, LoggableEventArgs.Levels.Standard);

            // Any Error, Failure or Incomplete result makes the exit code VerifyFailed; no results
            // at all gives Success.
            _activityContent.LastExitCode = _results != null &&
                                            (_results.Any(
                                                r => r.Success == Success.Error) ||
                                             _results.Any(
                                                 r => r.Success == Success.Failure) ||
                                             _results.Any(
                                                 r => r.Success == Success.Incomplete))
                ? ExitCode.VerifyFailed
                : ExitCode.Success;
            if (_results != null)
            {
                // Incomplete takes precedence over Error and Failure: the step carries the first
                // incomplete result's message, or the VerifyFailed number when that message is
                // empty.
                if (_results.Any(r => r.Success == Success.Incomplete))
                {
                    SetStep(VerifyFeatureDataActivityStep.VerificationFailed, ExitCode.VerifyFailed,
                        !string.IsNullOrEmpty(_results.First(
                            r => r.Success == Success.Incomplete).Message)
                            ? _results.First(
                                r => r.Success == Success.Incomplete).Message
                            : ((int)ExitCode.VerifyFailed).ToString());

                    return;
                }
            }

            if (_results != null)
            {
                if (_results.Any(r => r.Success == Success.Error) ||
                    _results.Any(r => r.Success == Success.Failure))
                {
                    // Collects the names of features whose result is Error or Failure, joined with
                    // the resource separator, for the log line below.
                    var noFatalIssueMessages = string.Join(
                        Strings.VerifyFeaturesDataCompletedActivityNoFatalIssueMessageNewLine, _results.Where(r =>
                            r.Success == Success.Error ||
                            r.Success == Success.Failure)
                        .Select(r => r.FeatureName).ToList());
                    InvokeLoggableEvent(
                        ComponentStrings.FeaturesHandler_Activity_VerifyFeatureDataActivity_VerifyFailure + Strings.VerifyFeaturesDataCompletedActivityNoFatalIssueMessageStart + noFatalIssueMessages, LoggableEventArgs.Levels.Standard);
                    // The step message is the NoFatalIssueMessage code number, while the exit code
                    // stays VerifyFailed.
                    SetStep(VerifyFeatureDataActivityStep.VerificationFailed, ExitCode.VerifyFailed,
                        ((int)ExitCode.NoFatalIssueMessage).ToString());

                    return;
                }
            }
            // Reached only when no result was Error, Failure or Incomplete.
            InvokeDone();
        }

        private void HandlerFinished(object sender, ResultEventArgs e)
        {
            // Finished notices from each data handler facade are logged only at the Full level.
            InvokeLoggableEvent(e.Message, LoggableEventArgs.Levels.Full);
        }

        private void InvokeDone()
        {
                InvokeDone(new SuccessPurpose());            
        }

        private void SetStep(VerifyFeatureDataActivityStep step, ExitCode code, string logMessage)
        {
            // The exit code and the step, stored by its enum name with the message, are set before
            // FinishAsUnsuccessful ends the activity.
            _activityContent.LastExitCode = code;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(VerifyFeatureDataActivityStep), step), logMessage);
            FinishAsUnsuccessful();
        }
    }
}
