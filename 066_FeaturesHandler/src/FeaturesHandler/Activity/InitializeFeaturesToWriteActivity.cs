/*
 * Builds the feature settings to write from the values held in the activity content, turns them
 * into master feature handlers for the write device, and initializes their view models and data
 * handlers. A Lanralin value and a light level each add one version 2 setting.
 * WriteFeatureSelector builds the handlers against the read device's features, and they are stored
 * keyed by the write device. With neither value set, the activity records DataToWriteIsBad and
 * finishes unsuccessfully.
 */
using ActivitiesInterface;
using DatabaseHandler.CalmeVio;
using FeaturesHandler.FeatureFactories;
using FeaturesHandler.MasterFeatureHandler;
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface;
using Utility;

namespace FeaturesHandler.Activity
{
    public class InitializeFeaturesToWriteActivity: ActivitiesInterface.Activity
    {
        readonly IInitializeFeaturesToWriteActivityContent _activityContent;

        public InitializeFeaturesToWriteActivity(IInitializeFeaturesToWriteActivityContent activityContent,
            bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => Strings.ResourceText06;

        /// <summary>
        /// A reset puts the step back to Initialize, so each run starts from that step.
        /// </summary>
        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(
                Enum.GetName(typeof(InitializeFeaturesToWriteStep), InitializeFeaturesToWriteStep.Initialize));
        }

        protected override void RunActivity()
        {
            List<IFeatureSettings> featuresToWrite = new List<IFeatureSettings>();

            // Only HasValue is checked; the value itself does not go into the setting built here.
            if (_activityContent.LanralinValueToWrite.HasValue)
            {
                featuresToWrite.Add(new FeatureSettings(FeatureSet.Lanralin.FeatureId, 2));
            }

            if (_activityContent.LightLevelToWrite.HasValue)
            {
                featuresToWrite.Add(new FeatureSettings(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, 2));
            }

            if (featuresToWrite.Any())
            {
                // The dictionary has one entry: the write device as key, with handlers built from
                // the read device's features.
                Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> deviceFeatures =
                new Dictionary<IDevice, LinkedList<IMasterFeatureHandler>>
                {
                    {
                        _activityContent.WriteDevice, WriteFeatureSelector.BuildMasterFeatureHandlers(featuresToWrite, _activityContent.ReadDevice)
                    }
                };

                foreach (var deviceFeature in deviceFeatures)
                {
                    // The feature infos of every handler are flattened into one list per device
                    // before initialization.
                    _activityContent.FeaturesHandlerInitializers.InitViewModelsAndDataHandlers(deviceFeature.Key,
                        deviceFeature.Value
                            .SelectMany(f => f.FeatureInfos).ToList(),
                        deviceFeature.Key.Node, 
                        _activityContent.WriteDevice.Node,
                        null);
                }
                // The map is stored on the content only after every device has been initialized,
                // and before success is signalled.
                _activityContent.DeviceFeatures = deviceFeatures;
                InvokeDone(new SuccessPurpose());
            }
            else
            {
                _activityContent.LastExitCode = ExitCode.DataToWriteIsBad;
                // The GUI part of the message is the exit code's numeric value as text.
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                    Enum.GetName(typeof(InitializeFeaturesToWriteStep), InitializeFeaturesToWriteStep.NoDataToWrite),
                    ((int)ExitCode.DataToWriteIsBad).ToString());
                FinishAsUnsuccessful();
            }
        }
    }
}
