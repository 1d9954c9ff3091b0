/*
 * Reads the 1–10 V minimum dim level from the read device and stores it in the activity content as
 * ReadLightLevel. RunActivity either succeeds at once when no read is wanted, or builds feature
 * info for just that feature, attaches a master feature handler to it and starts a read. The
 * outcome arrives through events. A replaced view model carries the value and ends the activity as
 * a success, while a data handler facade error or a failed first result ends it as unsuccessful.
 * The ViewModelReplaced and ActionDone handlers detach themselves the first time they run.
 */
using ActivitiesInterface;
using CommLayerInterface;
using DatabaseHandler.CalmeVio;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeaturesHandler.FeatureFactories;
using FeaturesHandler.MasterFeatureHandler;
using FeatureMinDimLevel1To10V;
using System;
using System.Collections.Generic;
using System.Linq;
using Utility;

namespace FeaturesHandler.Activity
{
    public class ReadMinDimLevel1To10VActivity : ActivitiesInterface.Activity
    {
        private readonly IReadMinDimLevel1To10VActivityContent _activityContent;
        private MinDimLevel1To10VViewModel _viewModel;
        private IFeatureInfo _minDimLevel1To10VFeatureInfo;
        private IMasterFeatureHandler _masterFeatureHandler;
        /// <summary>
        /// Creates the feature infos from the device features. The constructor sets it to a
        /// WorkflowFeatureFactory, and the internal setter lets it be replaced afterwards.
        /// </summary>
        internal IFeatureFactory FeatureFactory { get; set; }


        public ReadMinDimLevel1To10VActivity(IReadMinDimLevel1To10VActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
            FeatureFactory = new WorkflowFeatureFactory();

        }

        public override string Name => Strings.ResourceText15;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(nameof(ReadMinDimLevel1To10VActivityStep.Initialization));
        }

        protected override void RunActivity()
        {
            // When the content says no read is needed, the activity counts as a success without
            // touching the device.
            if (!_activityContent.ShouldReadMinDimLevel1To10V)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            InitializeFeature();
        }

        private void InitializeFeature()
        {
            // The device must list the 1–10 V minimum dim level feature. If it does not, the Error
            // step is set with an empty GUI message and the activity fails.
            if (_activityContent.ReadDevice.Features.Exists(x => x.FeatureId == FeatureSet.MinDimLevelOneToTenVolt.FeatureId))
            {
                // All device features are initialised, but only the matching info is kept and
                // passed on, so view models and data handlers are built for this feature alone.
                List<IFeatureInfo> featureInfos = FeatureFactory.InitializeFeatures(_activityContent.ReadDevice.Features, _activityContent.ReadDevice).ToList();
                _minDimLevel1To10VFeatureInfo = featureInfos.Find(x => x.Feature.FeatureId == FeatureSet.MinDimLevelOneToTenVolt.FeatureId);

                _activityContent.FeaturesHandlerInitializers.InitViewModelsAndDataHandlers(_activityContent.ReadDevice, new List<IFeatureInfo> { _minDimLevel1To10VFeatureInfo }, null);
                _masterFeatureHandler = new MasterFeatureHandlerBase();
                _masterFeatureHandler.AddFeatureInfo(_minDimLevel1To10VFeatureInfo);
                _viewModel = (MinDimLevel1To10VViewModel)_minDimLevel1To10VFeatureInfo.ViewModel;
                // All three handlers are attached before HandleFeatureInfos starts the read, so an
                // event raised during that call still has a listener.
                _viewModel.ViewModelReplaced += _masterFeatureHandler_ViewModelReplaced;
                _masterFeatureHandler.ActionDone += ActionDone;
                _masterFeatureHandler.SetDataHandlerFacadeEvents(_minDimLevel1To10VFeatureInfo, null, ActionDoneCheckResult);
                _masterFeatureHandler.HandleFeatureInfos(ReadWriteStatus.Read,
                                                         true,
                                                         true,
                                                         false, false);
            }
            else
            {
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                    Enum.GetName(typeof(ReadMinDimLevel1To10VActivityStep), ReadMinDimLevel1To10VActivityStep.Error),
                    string.Empty);
                FinishAsUnsuccessful();
            }
        }

        private void _masterFeatureHandler_ViewModelReplaced(object sender, EventArgs e)
        {
            _viewModel.ViewModelReplaced -= _masterFeatureHandler_ViewModelReplaced;
            // The view model is cast to MinDimLevel1To10VViewModelData to reach LightLevel, and
            // its Value becomes the result handed back through the content.
            _activityContent.ReadLightLevel = ((MinDimLevel1To10VViewModelData)_viewModel).LightLevel.Value;
            _activityContent.SetCurrentStep(nameof(ReadMinDimLevel1To10VActivityStep.Completed));
            InvokeDone(new SuccessPurpose());
        }

        /// <summary>
        /// Any problem the data handler facade reports ends the activity as unsuccessful, whatever
        /// the ResultEventArgs hold.
        /// </summary>
        private void ActionDoneCheckResult(object sender, ResultEventArgs e)
        {
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                Enum.GetName(typeof(ReadMinDimLevel1To10VActivityStep), ReadMinDimLevel1To10VActivityStep.Error),
                Strings.ReadMinDimLevel1To10VActivity_FeatureHandlersMasterHandler_ActionDoneCheckResult_Feature_handler_report_a_problem_);
            FinishAsUnsuccessful();
        }

        private void ActionDone(object sender, MasterFeatureHandlerResultEventArgs e)
        {
            _masterFeatureHandler.ActionDone -= ActionDone;
            _masterFeatureHandler.RemoveDataHandlerFacadeEvents(_minDimLevel1To10VFeatureInfo, null, ActionDoneCheckResult);
            // Only the first result is checked. An empty list or a first result that did not fail
            // leaves the activity running until ViewModelReplaced completes it.
            if (e.ResultEventArgs.Any())
            {
                if (e.ResultEventArgs.First().Success == Success.Failed)
                {
                    _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                        Enum.GetName(typeof(ReadMinDimLevel1To10VActivityStep), ReadMinDimLevel1To10VActivityStep.Error),
                        Strings.ReadMinDimLevel1To10VActivity_ActionDone_Timeout_);
                    FinishAsUnsuccessful();
                }
            }
        }
    }
}
