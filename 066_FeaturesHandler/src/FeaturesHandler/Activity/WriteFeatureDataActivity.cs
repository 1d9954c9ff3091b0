/*
 * Writes feature data to a device as a step-wise activity. RunActivity looks only at the first
 * entry of DeviceFeatures. It ends early when that map is empty, or when none of the entry's
 * feature infos is on the read device or software-only. Otherwise it wires every master feature
 * handler to this activity's events and starts the first handler in the linked list. Runs end
 * through SucceededWriting, which detaches the events and turns collected results into an exit
 * code, or through Finalize, which records the step name and message and finishes unsuccessfully.
 * BoolResultEventArgs is a separate event argument holding one success flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics;
using FeaturesHandler.MasterFeatureHandler;
using Languages;
using Resources = Languages.Resources;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Write the features to the device.
    /// </summary>
    public partial class WriteFeatureDataActivity : ActivitiesInterface.Activity
    {
        private readonly IWriteFeatureDataActivityContent _activityContent;
        /// <summary>
        /// Linked-list node of the handler being run; set by FeatureHandler just before
        /// HandleFeatureInfos is called on it.
        /// </summary>
        private LinkedListNode<IMasterFeatureHandler> _currentFeatureHandler;
        /// <summary>
        /// Results inspected by SucceededWriting; a null list is read as no results, so the run
        /// ends in success.
        /// </summary>
        private List<ResultEventArgs> _results;

        public WriteFeatureDataActivity(IWriteFeatureDataActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return Strings.ResourceText26; }
        }

        protected override void ResetActivity()
        {
            // Resets to the Nothing step, stored as its enum name rather than its numeric value.
            _activityContent.SetCurrentStep(Enum.GetName(typeof (WriteFeatureDataActivityStep),
                WriteFeatureDataActivityStep.Nothing));
        }

        protected override void RunActivity()
        {
            if (_activityContent.DeviceFeatures == null)
            {
                throw new NullReferenceException();
            }
            // An empty map ends with Error and message 23 without touching any handler.
            if (!_activityContent.DeviceFeatures.Any())
            {
                _activityContent.LastExitCode = ExitCode.Error;
                InvokeLoggableEvent(
                    Resources.ComponentStrings.ResourceManager.GetString(@"log_exceptionmessage",
                        System.Globalization.CultureInfo.CreateSpecificCulture(@"en-US")),
                    LoggableEventArgs.Levels.Error);
                Finalize((WriteFeatureDataActivityStep.Nothing), ExitCode.Error,
                    23.ToString());
                return;
            }
            var firstEntry = _activityContent.DeviceFeatures.First();
            // If none of the first entry's feature infos is on the read device or software-only,
            // there is nothing to write. The exit code is Success, yet Finalize still finishes the
            // activity as unsuccessful, with message 24.
            if (!firstEntry.Value.SelectMany(df => df.FeatureInfos).Any(IncludeAllFeatures))
            {
                _activityContent.LastExitCode = ExitCode.Success;
                InvokeLoggableEvent(
                    Resources.ComponentStrings.ResourceManager.GetString(@"log_exceptionmessage",
                        System.Globalization.CultureInfo.CreateSpecificCulture(@"en-US")),
                    LoggableEventArgs.Levels.Error);
                Finalize((WriteFeatureDataActivityStep.Nothing), ExitCode.Success,
                    24.ToString());
                return;
            }
            WriteFeatureInfos();
        }

        /// <summary>
        /// Verbose log of facade error messages, formatted with the message, communication action
        /// and feature name.
        /// </summary>
        private void DataAction(object sender, ResultEventArgs resultEventArgs)
        {
            InvokeLoggableEvent(
                string.Format(Strings.ResourceText24, resultEventArgs.Message,
                    resultEventArgs.CommunicationAction, resultEventArgs.FeatureName),
                LoggableEventArgs.Levels.Verbose);
        }

        private void WriteFeatureInfos()
        {
            // Started fresh on each run so infos from an earlier run are not carried over.
            _activityContent.FeaturesWrittenToDevice = new List<IFeatureInfo>();
            var handlerkvp = _activityContent.DeviceFeatures.First();
            foreach (var masterFeatureHandler in handlerkvp.Value)
            {
                foreach (var featureInfo in masterFeatureHandler.FeatureInfos)
                    DoSetFeatureInfo(masterFeatureHandler, featureInfo);
            }
            var currentkvp = _activityContent.DeviceFeatures.First();
            // Processing begins at the first node; an empty handler list goes straight to
            // SucceededWriting.
            LinkedListNode<IMasterFeatureHandler> currentDeviceFeatureHandler = currentkvp.Value.First;
            if (currentDeviceFeatureHandler != null)
            {
                FeatureHandler(currentDeviceFeatureHandler);
            }
            else
            {
                SucceededWriting();
            }
        }

        private void DoSetFeatureInfo(IMasterFeatureHandler masterFeatureHandler, IFeatureInfo featureInfo)
        {
            // Removing before adding keeps one ActionDone subscription per handler. For example, a
            // handler with three feature infos passes through here three times but ends with a
            // single subscription.
            masterFeatureHandler.ActionDone -= DeviceFeatureHandlerActionDone;
            {
                masterFeatureHandler.ActionDone += DeviceFeatureHandlerActionDone;
            }
            masterFeatureHandler.SetDataHandlerFacadeEvents(featureInfo, null, DataError);
        }

        private void FeatureHandler(LinkedListNode<IMasterFeatureHandler> featureHandler)
        {
            var str = @", ";
            // Example: selected infos with ids 5 and 7 and extensions 0 and 1 give the title
            // "[5,0], [7,1]".
            var title = string.Join(str,
                featureHandler.Value.FeatureInfos.Where(info => info.IsSoftwareOnlyFeature || info.Selected)
                    .Select(
                        info =>
                            string.Format(@"[{0},{1}]", info.Feature.FeatureId, info.FeatureSettings.FeatureIdExtension))
                    .ToArray());
            // The title is non-empty only when at least one info is selected or software-only. In
            // that case every info of the handler, selected or not, is recorded as written, and
            // its facade's ErrorMessage is routed to DataAction.
            if (title.Any())
            {
                InvokeLoggableEvent(string.Format(@"Skipped feature handler {0}", title), LoggableEventArgs.Levels.Verbose);
                foreach (var featureInfo in featureHandler.Value.FeatureInfos)
                {
                    _activityContent.FeaturesWrittenToDevice.Add(featureInfo);
                    featureInfo.DataHandlerFacade.ErrorMessage += DataAction;
                }
            }
            _currentFeatureHandler = featureHandler;
            // The handler is started whether or not the title was empty; WriteAndVerify from the
            // activity content is passed through.
            _currentFeatureHandler.Value.HandleFeatureInfos(ReadWriteStatus.Written, false, _activityContent.WriteAndVerify, false, true);
        }

        private void SucceededWriting()
        {
            var deviceFeatureHandlers = _activityContent.DeviceFeatures.First();
            foreach (var masterFeatureHandler in deviceFeatureHandlers.Value)
            {
                foreach (var info in masterFeatureHandler.FeatureInfos)
                {
                    // Infos without a facade are skipped, since there is no subscription to
                    // remove.
                    if (info.DataHandlerFacade != null)
                    {
                        info.DataHandlerFacade.ErrorMessage -= DataAction;
                    }
                }
                masterFeatureHandler.ActionDone -= DeviceFeatureHandlerActionDone;
            }
            InvokeLoggableEvent(Strings.ResourceText25,
                LoggableEventArgs.Levels.Verbose);
            // Any Failure, Warning or Incomplete result makes the exit code Error.
            _activityContent.LastExitCode =
                (_results != null && (_results.Any(r => r.Success == Success.Failure) ||
                                      _results.Any(r => r.Success == Success.Warning) ||
                                      _results.Any(r => r.Success == Success.Incomplete)))
                    ? ExitCode.Error
                    : ExitCode.Success;
            // A warning takes precedence over failures: the first warning's message becomes the
            // GUI message, or 25 when that message is empty.
            if (_results != null && _results.Any(r => r.Success == Success.Warning))
            {
                var result = _results.First(r => r.Success == Success.Warning).Message;
                Finalize((WriteFeatureDataActivityStep.WriteFeatureData), ExitCode.Error,
                    string.IsNullOrEmpty(result) ? 25.ToString() : result);
                return;
            }
            if (_results != null && (_results.Any(r => r.Success == Success.Failure) ||
                                     _results.Any(r => r.Success == Success.Incomplete)))
            {
                // Failures or incomplete results without any warning end with message 26.
                Finalize((WriteFeatureDataActivityStep.WriteFeatureData), ExitCode.Error,
                    26.ToString());
                return;
            }
            Completed();
        }

        /// <summary>
        /// Logs facade data errors at Error level; passed to SetDataHandlerFacadeEvents for every
        /// feature info.
        /// </summary>
        private void DataError(object sender, ResultEventArgs e)
        {
            InvokeLoggableEvent(e.Message, LoggableEventArgs.Levels.Error);
        }

        private void Completed()
        {
            InvokeDone(new SuccessPurpose());
        }

        /// <summary>
        /// Stores the exit code and the step name paired with the message for the GUI, then ends
        /// the activity as unsuccessful. It serves both the error exits and the nothing-to-write
        /// exit.
        /// </summary>
        private void Finalize(WriteFeatureDataActivityStep step, ExitCode code, string logMessage)
        {
            _activityContent.LastExitCode = code;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof (WriteFeatureDataActivityStep), step),
                logMessage);
            FinishAsUnsuccessful();
        }

        /// <summary>
        /// True when the read device reports the feature's id and extension, or when the feature is
        /// software-only and needs no device support.
        /// </summary>
        private bool IncludeAllFeatures(IFeatureInfo x)
        {
            return _activityContent.ReadDevice.HasFeature(x.FeatureSettings.FeatureId,
                       x.FeatureSettings.FeatureIdExtension) || x.IsSoftwareOnlyFeature;
        }
    }
}

/// <summary>
/// Event data carrying a single success flag, exposed read-only through Succeeded.
/// </summary>
internal class BoolResultEventArgs : EventArgs
{
    private readonly bool _result;

    internal BoolResultEventArgs(bool result)
    {
        _result = result;
    }

    internal bool Succeeded
    {
        get { return _result; }
    }
}
