/*
 * Reads the Lanralin value from an already read device and stores it in the activity content.
 * RunActivity either succeeds at once when no read is wanted, or builds feature infos for the
 * device, keeps the Lanralin one, sets up its view model and data handler, and hands it to a
 * MasterFeatureHandlerBase. The outcome then arrives through events: ViewModelReplaced stores the
 * value and succeeds. A data handler callback, or a non-OK first result from the master handler,
 * stores ReadingFromDeviceFailed as the GUI message and ends the activity unsuccessful. A device
 * without the feature ends unsuccessful with LanralinFeatureNotIncluded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using FeatureLanralin;
using FeatureGenerics;
using FeaturesHandler.MasterFeatureHandler;
using FeaturesHandler.FeatureFactories;
using Languages;
using Utility;

namespace FeaturesHandler.Activity
{
    public class ReadLanralinValueActivity : ActivitiesInterface.Activity
    {
        private readonly IReadLanralinValueActivityContent _activityContent;
        /// <summary>
        /// These are set only in InitializeAndReadLanralinValue and are then used by the event
        /// handlers, so a handler running before that call would find them null.
        /// </summary>
        private LanralinViewModel _viewModel;
        private IFeatureInfo _lanralinFeatureInfo;
        private IMasterFeatureHandler _masterFeatureHandler;
        private IFeatureFactory _featureFactory;

        public ReadLanralinValueActivity(IReadLanralinValueActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
            // A WorkflowFeatureFactory is the default; the internal FeatureFactory setter can swap
            // it before the run.
            FeatureFactory = new WorkflowFeatureFactory();
        }

        public override string Name
        {
            get { return Strings.ResourceText10; }
        }

        internal IFeatureFactory FeatureFactory
        {
            get { return _featureFactory; }
            set { _featureFactory = value; }
        }


        protected override void ResetActivity()
        {
            // Every reset starts at the read step; this activity has no browsing step.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(ReadLanralinValueActivityStep),
                                                         ReadLanralinValueActivityStep.InitializeAndReadLanralinValue));
        }

        protected override void RunActivity()
        {
            // When no read is wanted, the run succeeds and ReadLanralinValue is left as it was.
            if (!_activityContent.ShouldReadLanralinValue)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            InitializeAndReadLanralinValue();
        }

        private void InitializeAndReadLanralinValue()
        {
            bool isLanralinFeatureIncluded =
                _activityContent.ReadDevice.Features.Exists(x => x.FeatureId == FeatureSet.Lanralin.FeatureId);
            // Without the Lanralin feature on the device nothing is read, and the GUI gets the
            // LanralinFeatureNotIncluded code as its message text.
            if (isLanralinFeatureIncluded)
            {
                // The factory initializes all device features, not just Lanralin. Find returns
                // null if none of the built infos carries the Lanralin id.
                List<IFeatureInfo> features =
                    FeatureFactory.InitializeFeatures(_activityContent.ReadDevice.Features,
                                          _activityContent.ReadDevice).ToList();
                // Only the Lanralin entry from the initialized list is handed to the view-model setup
                // and to the master handler.
                _lanralinFeatureInfo = features.Find(x => x.Feature.FeatureId == FeatureSet.Lanralin.FeatureId);
                _activityContent.FeaturesHandlerInitializers.InitViewModelsAndDataHandlers(
                    _activityContent.ReadDevice, new List<IFeatureInfo> { _lanralinFeatureInfo }, null);

                _masterFeatureHandler = new MasterFeatureHandlerBase();
                _masterFeatureHandler.AddFeatureInfo(_lanralinFeatureInfo);
                // The cast throws if the Lanralin view model is of another type.
                _viewModel = (LanralinViewModel)_lanralinFeatureInfo.ViewModel;

                // The handlers are attached before HandleFeatureInfos starts, so results raised
                // during that call are not lost.
                _viewModel.ViewModelReplaced += ViewModel_ViewModelReplaced;
                _masterFeatureHandler.ActionDone += new EventHandler<MasterFeatureHandlerResultEventArgs>(MasterFeatureHandler_OnActionDone);
                _masterFeatureHandler.SetDataHandlerFacadeEvents(_lanralinFeatureInfo, null, new EventHandler<ResultEventArgs>(DataHandlerFacadeSetFeatureValuesToDevice_OnActionDone));
                _masterFeatureHandler.HandleFeatureInfos(CommLayerInterface.ReadWriteStatus.Idle, true, true, false, false);
            }
            else
            {
                _activityContent.StepAndGuiMessage =
                    new Tuple<string, string>(Enum.GetName(typeof(ReadLanralinValueActivityStep), ReadLanralinValueActivityStep.AwaitUserToAcknowledgeError), ((int)ExitCode.LanralinFeatureNotIncluded).ToString());
                FinishAsUnsuccessful();
            }
        }

        private void ViewModel_ViewModelReplaced(object sender, EventArgs e)
        {
            // Detaching first means the value is stored and success is reported only once, even if
            // the view model is replaced again.
            _viewModel.ViewModelReplaced -= ViewModel_ViewModelReplaced;

            // .Value is read without a check, so LanralinValue must be set by the time the view model
            // is replaced.
            _activityContent.ReadLanralinValue = _viewModel.LanralinValue.Value;

            _activityContent.SetCurrentStep(Enum.GetName(typeof(ReadLanralinValueActivityStep),
                                                         ReadLanralinValueActivityStep.
                                                             LanralinValueSuccessfullyRead));
            InvokeDone(new SuccessPurpose());
        }

        private void DataHandlerFacadeSetFeatureValuesToDevice_OnActionDone(object sender, ResultEventArgs e)
        {
            // Any call of this handler counts as a failed read; its event arguments are not looked
            // at.
            _activityContent.StepAndGuiMessage =
                new Tuple<string, string>(Enum.GetName(typeof(ReadLanralinValueActivityStep), ReadLanralinValueActivityStep.AwaitUserToAcknowledgeError), ((int)ExitCode.ReadingFromDeviceFailed).ToString());
            FinishAsUnsuccessful();
        }

        private void MasterFeatureHandler_OnActionDone(object sender, MasterFeatureHandlerResultEventArgs e)
        {
            // Both subscriptions end here whatever the result, so the master handler reports to
            // this activity only once.
            _masterFeatureHandler.ActionDone -= MasterFeatureHandler_OnActionDone;
            _masterFeatureHandler.RemoveDataHandlerFacadeEvents(_lanralinFeatureInfo, null, new EventHandler<ResultEventArgs>(DataHandlerFacadeSetFeatureValuesToDevice_OnActionDone));

            // Only the first result is checked. An empty list or an OK first result ends nothing
            // here; success then comes only from ViewModel_ViewModelReplaced.
            if (e.ResultEventArgs.Any())
            {
                // Anything but OK, a warning too, counts as a failure.
                if (e.ResultEventArgs.First().Success != Success.OK)
                {
                    _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(ReadLanralinValueActivityStep), ReadLanralinValueActivityStep.AwaitUserToAcknowledgeError), ((int)ExitCode.ReadingFromDeviceFailed).ToString());
                    FinishAsUnsuccessful();
                    return;
                }
            }
        }
    }
}
