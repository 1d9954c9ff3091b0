/*
 * Runs the OWP handling step for the write device. When that device has the OWP feature and its
 * node needs communication initialization, the activity initializes communication for writing and
 * waits for the proxy's completion event. If initialization succeeds, returns a feature result,
 * and some selected feature is OEM write protectable, a master feature handler runs the OWP
 * feature script for writing. Its callback copies the device's selected OWP features onto the
 * selected features and ends the activity. A failed initialization sets an exit code, logs a
 * message and finishes unsuccessfully.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ActivitiesInterface;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using DeviceLayerInterface;
using FeaturesHandler;
using FeaturesHandler.FeatureFactories;
using FeaturesHandler.MasterFeatureHandler;
using FeatureGenerics;
using FeatureOwp;
using Languages;
using Utility;

namespace Security.Activity
{
    public class HandleOwpSimplifiedWorkflowActivity : ActivitiesInterface.Activity
    {
        readonly IHandleOwpActivityContent _activityContent;
        CommInitializationProxy _proxy;
        MasterFeatureHandlerBase _masterFeatureHandler;
        /// <summary>
        /// Set in ProcessOwpInitializeEventArgsFeatureResult and read in OwpActionDone to reach the
        /// OWP view model.
        /// </summary>
        IFeatureInfo _owpFeatureInfo;

        public HandleOwpSimplifiedWorkflowActivity(IHandleOwpActivityContent activityContent, bool waitForUserInput) :
            base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name
        {
            get { return Strings.LocalizedMessage03; }
        }

        protected override void ResetActivity()
        {
            //Don't reset done steps
            _activityContent.SetCurrentStep(Enum.GetName(typeof(HandleOwpActivityStep), HandleOwpActivityStep.HandleOwp));
        }

        protected override void RunActivity()
        {
            _proxy = new CommInitializationProxy(_activityContent.CommunicationManager);
            // Both conditions must hold. A device without the OWP feature, or a node needing no
            // initialization, completes at once as a success.
            if (_activityContent.WriteDevice.Features.Any(f => f.FeatureId == FeatureSet.Owp.FeatureId) &&
                 _proxy.InitializationRequired(_activityContent.WriteDevice.Node))
            {
                // Subscribed before the call so that a completion raised during
                // InitializeCommunication still reaches ActivityDone.
                _proxy.CommInitializationDone += ActivityDone;
                _proxy.InitializeCommunication(_activityContent.WriteDevice.Node, ReadWriteStatus.Write);
            }
            else
            {
                InvokeDone(new SuccessPurpose());
            }
        }

        void ActivityDone(object sender, StatusEventArgs eventArgs)
        {
            // Unsubscribing first stops a later completion from this proxy from running this
            // handler again.
            _proxy.CommInitializationDone -= ActivityDone;

            //If cancelled, finish as cancelled
            if (eventArgs.Cancelled)
            {
                InvokeDone(new CancelPurpose());
                return;
            }

            //If successful, Analyze Features
            if (eventArgs.Result)
            {
                // The as-cast yields null for other event-args types. The null-conditional check
                // below then skips OWP processing and reports success.
                var commInitOwpEventArgs = eventArgs as OwpInitializeEventArgs;

                List<IFeatureInfo> inputFeatures = GetFeatures();

                //Handles data from device to GUI, for OWP set Option, this option should then always be present, if data from device.
               
                if (commInitOwpEventArgs?.FeatureResult != null && inputFeatures.Exists(featureInfo => featureInfo.IsOemWriteProtectable))
                {
                    ProcessOwpInitializeEventArgsFeatureResult(commInitOwpEventArgs.FeatureResult);
                    return;
                }
                
                InvokeDone(new SuccessPurpose());
            }
            else
            {
                // A false result sets the exit code, logs an en-US line, and stores the HandleOwp
                // step name with its numeric value before finishing unsuccessfully.
                _activityContent.LastExitCode = ExitCode.RouterResetNotSupported;

                InvokeLoggableEvent(
                    Languages.Resources.ComponentStrings.ResourceManager.GetString(LogStrings.OwpRouterNoCms,
                        CultureInfo.CreateSpecificCulture("en-US")), LoggableEventArgs.Levels.Info);

                _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(HandleOwpActivityStep), HandleOwpActivityStep.HandleOwp), ((int)HandleOwpActivityStep.HandleOwp).ToString());
                FinishAsUnsuccessful();
            }
        }

        void ProcessOwpInitializeEventArgsFeatureResult(FeatureResult owp)
        {
            // Features are rebuilt with the Router profile factory. The first one with the OWP id
            // becomes the only feature the new master handler processes.
            IFeatureFactory featureFactory = FeatureFactoryFactory.GetFeatureFactory(ApplicationProfile.Router);
            List<IFeatureInfo> deviceFeatureInfos = featureFactory.InitializeFeatures(_activityContent.WriteDevice.Features, _activityContent.WriteDevice).ToList();
            _owpFeatureInfo = deviceFeatureInfos.FirstOrDefault(x => x.Feature.FeatureId == FeatureSet.Owp.FeatureId);
            var dataHandlersInitializers = new FeaturesHandlerInitializers();
            dataHandlersInitializers.InitDataHandlerScript(_activityContent.WriteDevice, _owpFeatureInfo, owp.FeatureScript);
            _masterFeatureHandler = new MasterFeatureHandlerBase();
            _masterFeatureHandler.AddFeatureInfo(_owpFeatureInfo);
            _masterFeatureHandler.SetDataHandlerFacadeEvents(_owpFeatureInfo, null, null);
            _masterFeatureHandler.ActionDone += OwpActionDone;
            // Completion of this write arrives through OwpActionDone.
            _masterFeatureHandler.HandleFeatureInfos(ReadWriteStatus.Write, false, false, false, false);
        }

        void OwpActionDone(object sender, MasterFeatureHandlerResultEventArgs e)
        {
                // All is true for an empty list, so an empty list also copies selections. A null
                // list or any non-OK result skips copying, but the activity still ends as a
                // success.
                if (e?.ResultEventArgs != null && e.ResultEventArgs.All(r => r.Success == Success.OK))
                {
                    ProcessOwpActionDone((OwpViewModelData)_owpFeatureInfo.ViewModel);
                }
            

            InvokeDone(new SuccessPurpose());
        }

        void ProcessOwpActionDone(OwpViewModelData owp)
        {
            // Each feature from GetFeatures whose FeatureId matches a device-selected OWP feature
            // gets Selected set to true.
            List<OwpFeature> deviceEnabledFeatures = owp.Features.Where(owpFeature => owpFeature.Selected).ToList();
            foreach (IFeatureInfo featureInfo in GetFeatures().Where(featureInfo =>
                deviceEnabledFeatures.Any(owpFeature => owpFeature.FeatureId == featureInfo.Feature.FeatureId)))
            {
                featureInfo.Selected = true;
            }
        }

        List<IFeatureInfo> GetFeatures()
        {
            // DeviceFeatures values hold master feature handlers. These are flattened into one
            // sequence of feature infos, and only the selected ones are returned as a new list.
            var masterFeatureHandlerList = _activityContent.DeviceFeatures.Values.SelectMany(masterFeatureHandler => masterFeatureHandler);
            var featureInfos = masterFeatureHandlerList.SelectMany(masterFeatureHandler => masterFeatureHandler.FeatureInfos);
            return featureInfos.Where(featureInfo => featureInfo.Selected).ToList();
        }
    }
}
