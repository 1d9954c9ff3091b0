/*
 * Reads stored feature data from one device by running each master feature handler's read in turn,
 * then reports an exit code and outcome to the activity framework. RunActivity checks the
 * content's device-feature map and copies the first entry's handlers into a linked list. It then
 * prepares data handlers and error logging, and StartReading starts the first handler.
 * ReadNextFeatureHandler moves along the list node by node until FinishReading runs. FinishReading
 * detaches handlers and turns the collected results into an exit code. The _currentFeatureHandler
 * node is the shared cursor, so ReadFeatureHandler must set it before ReadNextFeatureHandler is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ActivitiesInterface;
using FeaturesHandler.ViewModel;
using FeaturesHandler.MasterFeatureHandler;
using DatabaseHandler.CalmeVio;
using Utility;
using DeviceLayerInterface;
using Languages.Resources;
using Languages;
using FeatureGenerics.DataHandler;
using CommLayerInterface;
using FeatureGenerics;

namespace FeaturesHandler.Activity
{
    public partial class ReadFeatureDataActivity : ActivitiesInterface.Activity
    {
        #region Private fields
        private readonly IReadFeatureDataActivityContent _activityContent;
        /// <summary>
        /// Handlers are read one at a time in this list's order. It is cleared and refilled on
        /// every run so that a rerun does not read handlers twice.
        /// </summary>
        private readonly LinkedList<IMasterFeatureHandler> _featuresToRead = new LinkedList<IMasterFeatureHandler>();
        /// <summary>
        /// Cursor into _featuresToRead that marks the handler currently being read;
        /// ReadNextFeatureHandler continues from its Next node.
        /// </summary>
        private LinkedListNode<IMasterFeatureHandler> _currentFeatureHandler;
        /// <summary>
        /// Results that FinishReading inspects. When this is null, FinishReading reports Success.
        /// </summary>
        private List<ResultEventArgs> _results;
        #endregion


        #region Constructors
        public ReadFeatureDataActivity(IReadFeatureDataActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            // The content is kept under its read-specific interface so that the device, feature
            // map and exit-code members are reachable; the base class receives the same object.
            _activityContent = activityContent;
        }
        #endregion


        #region Overriden methods
        public override string Name
        {
            get { return Strings.ResourceText13; }
        }


        protected override void ResetActivity()
        {
            // The step is stored by its enum name, in the same way FinishWithError stores the step
            // in StepAndGuiMessage.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(ReadFeatureDataActivityStep), ReadFeatureDataActivityStep.Initial));
        }


        protected override void RunActivity()
        {
            // A missing map is treated as a programming error rather than as an empty device list.
            if (_activityContent.DeviceFeatures == null)
            {
                throw new NullReferenceException();
            }

            if (!_activityContent.DeviceFeatures.Any())
            {
                _activityContent.LastExitCode = ExitCode.NoDevicesFound;
                // The finished message is looked up for the en-US culture, so this log line does
                // not follow the current UI culture.
                InvokeLoggableEvent(
                    ComponentStrings.ResourceManager.GetString("SegmentedProgressMessage_Finished", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")),
                    LoggableEventArgs.Levels.Main);
                FinishWithError(ReadFeatureDataActivityStep.Initial, ExitCode.NoDevicesFound,
                    Languages.Languages.PrefixWithErrorNumber(ComponentStrings.FeaturesHandler_Activity_ReadFeatureDataActivity_NoFeaturesToRead));
                
                return;
            }

            // Only the first device entry is used; any further entries are ignored here and in
            // FinishReading.
            KeyValuePair<IDevice, LinkedList<IMasterFeatureHandler>> deviceFeatures = _activityContent.DeviceFeatures.First();

            // Reading goes ahead only if at least one feature info is present on ReadDevice or is
            // software-only. For example, two handlers whose features the device lacks and which
            // are not software-only end here with NoFeaturesWritten.
            if (!deviceFeatures.Value.SelectMany(df => df.FeatureInfos).Any(IsFeatureAvailable))
            {
                _activityContent.LastExitCode = ExitCode.NoFeaturesWritten;
                InvokeLoggableEvent(
                    ComponentStrings.ResourceManager.GetString("SegmentedProgressMessage_Finished", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")),
                    LoggableEventArgs.Levels.Main);
                FinishWithError(ReadFeatureDataActivityStep.Initial, ExitCode.NoFeaturesWritten,
                    Languages.Languages.PrefixWithErrorNumber(ComponentStrings.FeaturesHandler_Activity_ReadFeatureDataActivity_NoFeaturesToRead));
                
                return;
            }

            _featuresToRead.Clear();
            // This is the same first entry taken above; its handlers are copied in order.
            var featureHandlers = _activityContent.DeviceFeatures.First();
            foreach (var featureHandler in featureHandlers.Value)
            {
                _featuresToRead.AddLast(featureHandler);
            }

            // With no handlers, the empty result list makes FinishReading report Success.
            if (!_featuresToRead.Any())
            {
                _results = new List<ResultEventArgs>();
                FinishReading();
                
                return;
            }

            InitializeFeatureData();

            StartReading();
        }
        #endregion


        #region Private methods
        private void InitializeFeatureData()
        {
            List<string> featureInfoStrings = new List<string>();
            foreach (var feature in _featuresToRead.SelectMany(f => f.FeatureInfos))
            {
                // Each feature info adds one "[Feature ID=.. Version=..]" entry to the log line
                // below.
                featureInfoStrings.Add(string.Format("[Feature ID={0} Version={1}]", feature.FeatureSettings.FeatureId,
                    feature.FeatureSettings.FeatureVersion));
            }

            InvokeLoggableEvent(
                string.Format("Reading data from {0}. Features: [{1}]", _activityContent.ReadDevice,
                    string.Join(", ", featureInfoStrings.ToArray())),
                LoggableEventArgs.Levels.Minor);
            
            // Only feature infos flagged IsWrittenToDevice get view models and data handlers; the
            // last argument is passed as null.
            _activityContent.FeaturesHandlerInitializers
                .InitViewModelsAndDataHandlers(
                    _activityContent.ReadDevice,
                    _featuresToRead.SelectMany(df => df.FeatureInfos.Where(fi => fi.IsWrittenToDevice)).ToList(), null);


            // The feature info is matched on ID, version and extension built from the config
            // entry. SingleOrDefault throws if two infos match the same settings, and entries with
            // no match are skipped.
            foreach (FeatureData readFeature in _activityContent.FeatureConfigFileData.Features)
            {
                FeatureSettings featureSettings;
                featureSettings = new FeatureSettings(readFeature.FeatureId, readFeature.FeatureVersion, readFeature.FeatureIdExtension);
                IFeatureInfo featureInfo = _featuresToRead.SelectMany(f => f.FeatureInfos).SingleOrDefault(x => x.FeatureSettings.Equals(featureSettings));
                if (featureInfo != null)
                {
                    // Attaching here needs the facade that InitViewModelsAndDataHandlers has
                    // prepared, so this loop has to run after that call. FinishReading detaches
                    // the handler again.
                    featureInfo.DataHandlerFacade.ErrorMessage += fdFacade_ErrorMessage;
                }
            }
        }

        private void fdFacade_ErrorMessage(object sender, ResultEventArgs resultEventArgs)
        {
            InvokeLoggableEvent(
                string.Format(Strings.ResourceText12, resultEventArgs.Message, resultEventArgs.CommunicationAction,
                    resultEventArgs.FeatureName),
                LoggableEventArgs.Levels.Minor);
        }

        private void StartReading()
        {
            foreach (var feature in _featuresToRead)
            {
                foreach (var featureInfo in feature.FeatureInfos)
                {
                    SubscribeEvents(feature, featureInfo);
                }
            }

            InvokeLoggableEvent(Strings.ResourceText14, LoggableEventArgs.Levels.Minor);

            var firstFeatureHandler = _featuresToRead.First;

            if (firstFeatureHandler != null)
            {
                ReadFeatureHandler(firstFeatureHandler);
            }
            else
            {
                FinishReading();
            }
        }

        private void SubscribeEvents(IMasterFeatureHandler masterFeatureHandler, IFeatureInfo featureInfo)
        {
            // Removing before adding keeps exactly one ActionDone subscription per handler, even
            // though this method runs once per feature info of the same handler.
            masterFeatureHandler.ActionDone -= masterFeatureHandler_ActionDone;
            masterFeatureHandler.ActionDone += masterFeatureHandler_ActionDone;

            // Routes the facade's error messages for this feature info to
            // masterFeatureHandler_ErrorMessage; the second argument is passed as null.
            masterFeatureHandler.SetDataHandlerFacadeEvents(featureInfo, null,
                masterFeatureHandler_ErrorMessage);
        }

        private void ReadFeatureHandler(LinkedListNode<IMasterFeatureHandler> featureHandler)
        {
            _currentFeatureHandler = featureHandler;
            // Starts the read for every feature info of this handler; moving on to the next node
            // happens through ReadNextFeatureHandler.
            _currentFeatureHandler.Value.HandleFeatureInfos(ReadWriteStatus.Read, true, true, true, true);
        }

        private void ReadNextFeatureHandler()
        {
            // Running past the last node ends the sequence through FinishReading. For example,
            // with handlers A and B, the step after B finishes the activity.
            var next = _currentFeatureHandler.Next;
            if (next != null)
            {
                ReadFeatureHandler(next);
            }
            else
            {
                FinishReading();
            }
        }

        private void FinishReading()
        {
            // Detaching uses the same first device entry that the read list was built from, so
            // every subscribed handler is released.
            KeyValuePair<IDevice, LinkedList<IMasterFeatureHandler>> f = _activityContent.DeviceFeatures.First();
            foreach (IMasterFeatureHandler df in f.Value)
            {
                foreach (IFeatureInfo fi in df.FeatureInfos)
                {
                    if (fi.DataHandlerFacade != null)
                    {
                        fi.DataHandlerFacade.ErrorMessage -= fdFacade_ErrorMessage;
                    }
                }

                df.ActionDone -= masterFeatureHandler_ActionDone;
            }

            // A warning, an incomplete or a failed result gives PartialSuccess; clean results give
            // Success. The later branches may overwrite this code.
            _activityContent.LastExitCode = _results != null && (_results.Any(r => r.Success == Success.Warning) ||
                                                                 _results.Any(r => r.Success == Success.Incomplete) ||
                                                                 _results.Any(r => r.Success == Success.Failed))
                ? ExitCode.PartialSuccess
                : ExitCode.Success;

            // Any failure wins over warnings. For example, results of Success, Warning and Failed
            // end with ReadFailure at step Finish, using the first failed result's message, or the
            // default read-failure text when that message is empty.
            if (_results != null && _results.Any(r => r.Success == Success.Failed))
            {
                var resultEventArgs = _results.First(r => r.Success == Success.Failed).Message;
                FinishWithError(ReadFeatureDataActivityStep.Finish, ExitCode.ReadFailure,
                    string.IsNullOrEmpty(resultEventArgs) ? Languages.Languages.PrefixWithErrorNumber(ComponentStrings.FeaturesHandler_Activity_ReadFeatureDataActivity_ReadFailure) : resultEventArgs);

                return;
            }

            // Warnings or incomplete results without a failure end unsuccessfully with
            // PartialSuccess at step ReadData. For example, Success plus Incomplete ends here.
            if (_results != null && (_results.Any(r => r.Success == Success.Warning) ||
                                     _results.Any(r => r.Success == Success.Incomplete)))
            {
                FinishWithError(ReadFeatureDataActivityStep.ReadData, ExitCode.PartialSuccess,
                    Languages.Languages.PrefixWithErrorNumber(ComponentStrings.FeaturesHandler_Activity_ReadFeatureDataActivity_ReadFailure));

                return;
            }

            FinishAsSuccessful();
        }

        private void masterFeatureHandler_ErrorMessage(object sender, ResultEventArgs e)
        {
            // Facade errors are logged at Main level, while fdFacade_ErrorMessage logs at Minor
            // level with extra context.
            InvokeLoggableEvent(e.Message, LoggableEventArgs.Levels.Main);
        }

        private void FinishAsSuccessful()
        {
            ActivitiesInterface.IMessagePurpose purpose = new SuccessPurpose();
            InvokeDone(purpose);
        }

        private void FinishWithError(ReadFeatureDataActivityStep step, ExitCode code, string logMessage)
        {
            // Sets the final exit code, replacing any value set earlier in FinishReading.
            _activityContent.LastExitCode = code;
            // Pairs the step's enum name with the message so that the GUI can show where and why
            // the activity stopped.
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(ReadFeatureDataActivityStep), step), logMessage);

            base.FinishAsUnsuccessful();
        }
        #endregion

        #region Helper methods
        private bool IsFeatureAvailable(IFeatureInfo x)
        {
            // A feature counts as available when the device reports its ID and extension, or when
            // it needs no device support because it is software-only.
            return _activityContent.ReadDevice.HasFeature(x.FeatureSettings.FeatureId, x.FeatureSettings.FeatureIdExtension)
                                   || x.IsSoftwareOnlyFeature;
        }
        #endregion
    }
}
