using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureClo;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using System;
using Utility;
using IPropertiesCloMultiChannel = DeviceLayerInterface.FeatureProperties.IPropertiesCloMultiChannel;

namespace FeatureCloMultiChannel
{
    /// <summary>
    /// The present class is used to initialize the CLO MultiChannel view model with the current device properties.
    /// </summary>
    public static class CloMultiChannelViewModelInitializer
    {
        /// <summary>
        /// INitializes the view model based on the device properties.
        /// </summary>
        /// <param name="properties">The device properties used to initialize the view model.</param>
        /// <param name="model">The view model to initialize.</param>
        internal static void InitializeModel(IDeviceProperties properties, FeatureViewModel model)
        {
            if (model == null)
            {
                throw (new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull));
            }

            // Null has already been handled, so a null here means model is a different view model
            // type.
            var viewModel = model as CloMultiChannelViewModelData;

            if (viewModel == null)
            {
                throw (new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId)));
            }

            // Properties that do not implement IPropertiesCloMultiChannel arrive as null, which
            // keeps the model's existing values and only builds the schedules.
            Initialize(properties as IPropertiesCloMultiChannel, viewModel);
        }
        
        /// <summary>
        /// INitializes the view model based on the device properties.
        /// </summary>
        private static void Initialize(IPropertiesCloMultiChannel properties, CloMultiChannelViewModelData model)
        {
            // Without device properties the schedule scenes fall back to the scheduler's maximum
            // power level.
            int currentMaxDimLevel = FeatureScoopConfigurationOffchannelScheduler.MAXPOWERLEVEL;
            //Validate all the properties
            if (properties != null)
            {
                if (properties.BurninHoursClipInterval.HasValue)
                {
                    model.StepValue = properties.BurninHoursClipInterval.Value;
                    // A zero step would give every scene a working time of 0, so it is rejected
                    // instead of producing a flat schedule.
                    if (model.StepValue == 0)
                    {
                        throw new InvalidOperationException("Step Value can not be 0!");
                    }
                }
                else
                {
                    model.StepValue = FeatureScoopConfigurationOffchannelScheduler.STEPVALUE;
                }
                if (properties.MaxPowerLevel.HasValue)
                {
                    model.MaxDimLevel = properties.MaxPowerLevel.Value;
                }
                if (properties.MultiChannelMaxNumberOfChannels.HasValue)
                {
                    // The device value is cast to byte, so values above 255 wrap.
                    model.NumberOfChannels = (byte)properties.MultiChannelMaxNumberOfChannels.Value;
                }
                if (properties.MaxPowerLevel.HasValue)
                {
                    currentMaxDimLevel = model.MaxDimLevel;
                }
                else
                {
                    currentMaxDimLevel = FeatureScoopConfigurationOffchannelScheduler.MAXPOWERLEVEL;
                }
            }
            // One scene is added per index up to MAXSCOOPTIME, each starting StepValue hours after
            // the previous one; with a step of 1000 the times run 0, 1000, 2000 and so on.
            int currentScoopTime = 0;
            while (currentScoopTime < FeatureScoopConfigurationOffchannelScheduler.MAXSCOOPTIME)
            {

                // A new scene is built each pass so every time point is its own object.
                var newTime = new CLOScene(model.StepValue, model.MaxBurningHours, currentMaxDimLevel);

                newTime.WorkingHours.Value = (model.StepValue) * currentScoopTime;
                newTime.DimLevel.Value = FeatureScoopConfigurationOffchannelScheduler.MAXPOWERLEVEL;
                // Each channel receives its own copy of the scene, so a change to one
                // channel's entry does not show in the other five.
                model.ChannelOneSchedule.Parameters.Add(newTime);
                model.ChannelTwoSchedule.Parameters.Add((CLOScene)newTime.Clone());
                model.ChannelThreeSchedule.Parameters.Add((CLOScene)newTime.Clone());
                model.ChannelFourSchedule.Parameters.Add((CLOScene)newTime.Clone());
                model.ChannelFiveSchedule.Parameters.Add((CLOScene)newTime.Clone());
                model.ChannelSixSchedule.Parameters.Add((CLOScene)newTime.Clone());

                currentScoopTime += 1;
            }
        }
    }
}
