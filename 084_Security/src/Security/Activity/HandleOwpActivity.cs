/*
 * Runs the OWP step of a device write. Depending on the connection type and on whether a password
 * or an OWP feature is present, it either re-initializes communication with the device node or
 * verifies the password through a strategy chosen by the device's OWP feature version. Both paths
 * are asynchronous, and the handlers subscribed in RunActivity end the activity by calling
 * InvokeDone with a success, cancel, retry, terminated or failure purpose. Inputs and results are
 * kept in the activity content: the exit code, step, GUI message and user action. The proxy,
 * master feature handler and OWP feature info fields carry state from one callback to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using FeatureGenerics;
using FeaturesHandler;
using FeaturesHandler.FeatureFactories;
using FeaturesHandler.MasterFeatureHandler;
using Security.Factory;
using SecurityInterface;
using Languages;
using Languages.Resources;
using Utility;
using Utility.Types;

namespace Security.Activity
{
    public partial class HandleOwpActivity : ActivitiesInterface.Activity
    {
        /// <summary>
        /// Typed view of the content passed to the base constructor; it supplies the write device,
        /// config data, password and communication manager, and receives the exit code, step and
        /// GUI message.
        /// </summary>
        private readonly IHandleOwpActivityContent _activityContent;
        /// <summary>
        /// Kept in a field so FinishActivityForInitializationDone can unsubscribe from the same
        /// proxy instance that raised the event.
        /// </summary>
        private CommInitializationProxy _proxy;
        /// <summary>
        /// Created anew for each initialization run; FinishActivityForStorageChange sets its flag
        /// only when the user chose Cancel.
        /// </summary>
        private CancellationToken _cancellationToken;
        /// <summary>
        /// Set in FinishActivityForFeatureResult and read again in MasterFeaturesHandlerActionDone,
        /// so it must outlive the read that runs between those two calls; the same holds for
        /// _owpFeatureInfo.
        /// </summary>
        private MasterFeatureHandlerBase _masterFeatureHandler;
        private IFeatureInfo _owpFeatureInfo;

        public HandleOwpActivity(IHandleOwpActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }


        public override string Name => Strings.LocalizedMessage01;

        /// <summary>
        /// Puts the reported step back to PerformingFeaturePersistency, the only step this activity
        /// ever sets.
        /// </summary>
        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(HandleOwpActivityStep), HandleOwpActivityStep.PerformingFeaturePersistency));
        }

        protected override void RunActivity()
        {
            // True only when no password was given and none of the converted config features is
            // the OWP feature.
            var featureConfigFileNoOwp = _activityContent.OemWriteProtection?.Password == null &&
                                         _activityContent.ConvertedFeatureConfigFileData
                                                         .All(f => f.FeatureId != FeatureSet.Owp.FeatureId);
            // && binds tighter than ||, so BLE needs both no password and no OWP feature in the
            // config, while NFC needs only the missing password. Example: with no password but an
            // OWP feature in the config, NFC takes this branch, while BLE goes on to password
            // verification.
            if (featureConfigFileNoOwp && _activityContent.CommunicationManager.CurrentCommType == CommType.Ble ||
                _activityContent.OemWriteProtection?.Password == null && _activityContent.CommunicationManager.CurrentCommType == CommType.Nfc)
            {
                _proxy = new CommInitializationProxy(_activityContent.CommunicationManager);
                // Initialization starts only if the device reports an OWP feature and the proxy
                // says the node needs it; otherwise there is nothing to do and the activity
                // succeeds at once.
                if (_activityContent.WriteDevice.Features.Any(f => f.FeatureId == FeatureSet.Owp.FeatureId) && _proxy.InitializationRequired(_activityContent.WriteDevice.Node))
                {
                    _cancellationToken = new CancellationToken();
                    // Both handlers are attached before InitializeCommunication, so a completion
                    // raised during that call is still received;
                    // FinishActivityForInitializationDone detaches them.
                    _activityContent.StorageChangedEvent += FinishActivityForStorageChange;
                    _proxy.CommInitializationDone += FinishActivityForInitializationDone;
                    _proxy.InitializeCommunication(_activityContent.WriteDevice.Node, ReadWriteStatus.ActionRequested);
                }
                else
                {
                    InvokeDone(new SuccessPurpose());
                }
                return;
            }

            // On the password path, the device's own OWP settings supply the feature version that
            // picks the strategy.
            IFeatureSettings owpSettings = _activityContent.WriteDevice.Features.FirstOrDefault(f => f.FeatureId == FeatureSet.Owp.FeatureId);
            if (owpSettings == null)
            {
                // Without OWP settings on the device no strategy can be chosen, so the activity
                // ends through the user-wait or abort path.
                _activityContent.LastExitCode = ExitCode.NullDataInCommunicationPackage;
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                    Enum.GetName(typeof(HandleOwpActivityStep), HandleOwpActivityStep.PerformingFeaturePersistency),
                    Languages.Languages.PrefixWithErrorNumber(ComponentStrings.FeaturesHandler_Activity_HandleOWPActivity_Failure));
                _activityContent.SetCurrentStep(Enum.GetName(typeof(HandleOwpActivityStep), HandleOwpActivityStep.PerformingFeaturePersistency));
                WaitForUserOrMoveToAbortedState();
                return;
            }

            var owpStrategy = OemProtectionStrategyFactory.GetOwpStrategy(_activityContent.CommunicationManager, owpSettings.FeatureVersion, _activityContent.FeatureInfos);
            owpStrategy.PasswordVerified += FinishActivity;
            // The password may be null here, for example on BLE when the config holds an OWP
            // feature but no password was given; the result arrives through PasswordVerified.
            owpStrategy.VerifyPassword(_activityContent.OemWriteProtection?.Password, ApplicationProfile.OptimaPlus, _activityContent.CommunicationManager, true, _activityContent.WriteDevice.Node);
        }

        private void FinishActivity(object sender, OemProtectionEventArgs e)
        {
            // Only OwpDisableSucess counts as success; every other status ends in
            // WaitForUserOrMoveToAbortedState.
            if (e.Status == OemProtectionStatus.OwpDisableSucess)
            {
                CompleteActivityAfterFeatureInfoInit();
                return;
            }

            // A status not listed here leaves the exit code and GUI message as they were before
            // the wait or abort path runs.
            switch (e.Status)
            {
                case OemProtectionStatus.PasswordNotRequired:
                    _activityContent.LastExitCode = ExitCode.OwpPasswordNotRequired;
                    _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                        Enum.GetName(typeof(HandleOwpActivityStep), HandleOwpActivityStep.PerformingFeaturePersistency),
                        Languages.Languages.PrefixWithErrorNumber(ComponentStrings.FeaturesHandler_Activity_HandleOWPActivity_PasswordNotRequired));
                    _activityContent.SetCurrentStep(Enum.GetName(typeof(HandleOwpActivityStep), HandleOwpActivityStep.PerformingFeaturePersistency));
                    break;
                case OemProtectionStatus.DeviceNotPasswordProtected:
                case OemProtectionStatus.ViaDesktopIsPlugged:
                    _activityContent.LastExitCode = ExitCode.NullDataInCommunicationPackage;
                    _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                        Enum.GetName(typeof(HandleOwpActivityStep), HandleOwpActivityStep.PerformingFeaturePersistency),
                        Languages.Languages.PrefixWithErrorNumber(ComponentStrings.FeaturesHandler_Activity_HandleOWPActivity_Failure));
                    _activityContent.SetCurrentStep(Enum.GetName(typeof(HandleOwpActivityStep), HandleOwpActivityStep.PerformingFeaturePersistency));
                    break;
            }

            WaitForUserOrMoveToAbortedState();
        }

        private void FinishActivityForInitializationDone(object sender, StatusEventArgs eventArgs)
        {
            // Detaching both handlers first makes this callback one-shot, so a later event from
            // the proxy or from storage cannot finish the activity a second time.
            _proxy.CommInitializationDone -= FinishActivityForInitializationDone;
            _activityContent.StorageChangedEvent -= FinishActivityForStorageChange;

            if (!eventArgs.Cancelled)
            {
                if (eventArgs.Result)
                {
                    // The as cast yields null when the proxy raised plain StatusEventArgs, and the
                    // null-conditional check below then leads to the success branch.
                    OwpInitializeEventArgs owpInitializeEventArgs = eventArgs as OwpInitializeEventArgs;
                    // Feature infos are built here from the workflow factory;
                    // FinishActivityForFeatureResult builds them again from the OptimaPlus
                    // factory.
                    IFeatureFactory workflowFeatureFactory = FeatureFactoryFactory.GetWorkflowFeatureFactory();
                    List<IFeatureInfo> featuresInDevices = workflowFeatureFactory.InitializeFeatures(_activityContent.WriteDevice.Features, _activityContent.WriteDevice);
                    List<IFeatureInfo> configFeatureInfos = _activityContent.ConvertedFeatureConfigFileData
                        .Select(feature => featuresInDevices.Find(f => f.Feature.FeatureId == feature.FeatureId))
                        .ToList();
                    // The device result is only examined when some feature from the config file is
                    // OEM write protectable. Find returns null for config features the device
                    // lacks; those are skipped.
                    if (owpInitializeEventArgs?.FeatureResult != null && configFeatureInfos.Exists(f => f != null && f.IsOemWriteProtectable))
                    {
                        FinishActivityForFeatureResult(owpInitializeEventArgs.FeatureResult);
                    }
                    else 
                    {
                        InvokeDone(new SuccessPurpose());
                    }
                }
                else
                {
                    // A failed initialization goes to FinishAsUnsuccessful rather than to
                    // WaitForUserOrMoveToAbortedState, so no user retry is offered here.
                    _activityContent.LastExitCode = ExitCode.OwpInitializationFailed;
                    _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                        Enum.GetName(typeof(HandleOwpActivityStep), HandleOwpActivityStep.PerformingFeaturePersistency),
                        Languages.Languages.PrefixWithErrorNumber(ComponentStrings.FeaturesHandler_Activity_HandleOWPActivity_Device_Owp_Initialization_Failed));
                    InvokeLoggableEvent(Strings.Activity_HandleOWPActivity_Device_Owp_Initialization_Failed, LoggableEventArgs.Levels.Debug);
                    FinishAsUnsuccessful();
                }
            }
            else
            {
                // A cancelled initialization finishes with CancelPurpose and sets no exit code.
                InvokeDone(new CancelPurpose());
            }
        }

        private void FinishActivityForFeatureResult(CommLayerInterface.FeatureResult owp)
        {
            IFeatureFactory featureFactory = FeatureFactoryFactory.GetFeatureFactory(ApplicationProfile.OptimaPlus);
            List<IFeatureInfo> featuresInDevices = featureFactory.InitializeFeatures(_activityContent.WriteDevice.Features, _activityContent.WriteDevice).ToList();

            // Only the OWP entry of the OptimaPlus feature list is used; the other infos are
            // discarded.
            _owpFeatureInfo = featuresInDevices.FirstOrDefault(f => f.Feature.FeatureId == FeatureSet.Owp.FeatureId);
            
            if (_owpFeatureInfo != null)
            {
                IFeaturesHandlerInitializers featuresHandlerInitializers = new FeaturesHandlerInitializers();
                // Loads the feature script from the initialization result into the OWP data
                // handler before the master handler reads it.
                featuresHandlerInitializers.InitDataHandlerScript(_activityContent.WriteDevice, _owpFeatureInfo, owp.FeatureScript);
                _masterFeatureHandler = new MasterFeatureHandlerBase();
                _masterFeatureHandler.AddFeatureInfo(_owpFeatureInfo);
                _masterFeatureHandler.SetDataHandlerFacadeEvents(_owpFeatureInfo);
                // ActionDone is subscribed before HandleFeatureInfos starts the read; the outcome
                // arrives in MasterFeaturesHandlerActionDone.
                _masterFeatureHandler.ActionDone += MasterFeaturesHandlerActionDone;
                _masterFeatureHandler.HandleFeatureInfos(ReadWriteStatus.ReadStarted, true, true, true, true);
                return;
            }
            // Reached when the device's feature list has no OWP entry after initialization.
            _activityContent.LastExitCode = ExitCode.OwpFeatureNotFound;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                Enum.GetName(typeof(HandleOwpActivityStep), HandleOwpActivityStep.PerformingFeaturePersistency),
                Languages.Languages.PrefixWithErrorNumber(ComponentStrings.FeaturesHandler_Activity_HandleOWPActivity_OWP_Is_Not_Enabled_In_Connected_Device));
            InvokeLoggableEvent(Strings.Activity_HandleOWPActivity_OWP_Is_Not_Enabled_In_Connected_Device, LoggableEventArgs.Levels.Debug);
            FinishAsUnsuccessful();
        }

        private void MasterFeaturesHandlerActionDone(object sender, MasterFeatureHandlerResultEventArgs masterFeatureHandlerResultEventArgs)
        {
            // Detaches both the ActionDone handler and the facade events, so one read produces
            // exactly one outcome.
            _masterFeatureHandler.ActionDone -= MasterFeaturesHandlerActionDone;
            _masterFeatureHandler.RemoveDataHandlerFacadeEvents(_owpFeatureInfo);
            // Fails if OWP still reads as on. For version 3 or lower the enabled flag decides;
            // above 3, CheckIfOwpSelected decides. Example: version 2 with FeatureEnabled true
            // fails, version 2 with it false succeeds, and version 4 ignores FeatureEnabled.
            if (_owpFeatureInfo.ViewModel.FeatureVersion <= 3 && _owpFeatureInfo.ViewModel.FeatureEnabled || _owpFeatureInfo.ViewModel.FeatureVersion > 3 && CheckIfOwpSelected())
            {
                _activityContent.LastExitCode = ExitCode.OwpFeatureNotFound;
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                    Enum.GetName(typeof(HandleOwpActivityStep), HandleOwpActivityStep.PerformingFeaturePersistency),
                    Languages.Languages.PrefixWithErrorNumber(ComponentStrings.FeaturesHandler_Activity_HandleOWPActivity_Error));
                InvokeLoggableEvent(Strings.Activity_HandleOWPActivity_Error, LoggableEventArgs.Levels.Debug);
                FinishAsUnsuccessful();
                return;
            }

            InvokeDone(new SuccessPurpose());
        }

        private void CompleteActivityAfterFeatureInfoInit()
        {
            InvokeDone(new SuccessPurpose());
        }

        /// <summary>
        /// Ends a failed step. When user input is wanted it blocks until the user acts, then
        /// cancels or retries; termination, checked after the wait or directly, takes precedence
        /// over failure.
        /// </summary>
        void WaitForUserOrMoveToAbortedState()
        {
            if (base.WaitForUserInput)
            {
                base.WaitForUserToCompleteInteraction();
                if (!Terminating)
                {
                    // Any user action other than Cancel leads to a retry.
                    if (_activityContent.UserAction == UserAction.Cancel)
                    {
                        InvokeDone(new CancelPurpose());
                        return;
                    }

                    // If we were not requested to cancel we initiate
                    // activity fail again.
                    InvokeDone(new RetryPurpose());
                    return;
                }
            }

            // Check for terminate
            if (Terminating)
            {
                // Reached both when no input is wanted and when termination began during the wait.
                InvokeDone(new TerminatedPurpose());
                return;
            }

            // Reached only when no user input is wanted and the activity is not terminating.
            InvokeDone(new FailurePurpose());
        }

        private void FinishActivityForStorageChange(object sender, EventArgs e)
        {
            // Only a Cancel choice marks the token; other storage changes are ignored.
            if (_activityContent.UserAction == UserAction.Cancel)
            {
                _cancellationToken.IsCancellationRequested = true;
            }
        }
    }
}
