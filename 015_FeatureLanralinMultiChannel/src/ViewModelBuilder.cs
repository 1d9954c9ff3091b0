/*
 * Fills the LANRALIN multi-channel view model from device properties. It first checks the model,
 * then copies the channel count, the current-sum limits and each channel's minimum and maximum
 * current. Properties of any other interface leave the model untouched, and a null property leaves
 * its field as it was. Channel ranges are written into a clone of Currents, which is copied back
 * into the model in one step.
 */
using System;
using System.Collections.Generic;

using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;

using FeatureLanralinMultiChannel;

using FeatureGenerics;
using FeatureGenerics.ViewModel;

internal static class ViewModelBuilder
{
    internal static void PopulateFromProperties(IDeviceProperties properties, FeatureViewModel model)
    {
        // A null model throws ArgumentException before the type check runs.
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }
        
        // The model must be LanralinMultiChannelViewModelData; any other type throws with the feature
        // id in the message.
        var vm = model as LanralinMultiChannelViewModelData;
        if (vm == null)
        {
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }

        // "as" turns properties of another type into null, and UpdateValuesFromProperties then
        // returns without error or change.
        UpdateValuesFromProperties(properties as IPropertiesLanralinMultiChannel, vm);
    }

    private static void UpdateValuesFromProperties(IPropertiesLanralinMultiChannel properties, LanralinMultiChannelViewModelData model)
    {
        if (properties == null) return;
        
        if (properties.MultiChannelMaxNumberOfChannels != null)
        {
            // The device maximum becomes both the active count and its upper bound; for example, a
            // maximum of 4 gives NumberOfActiveChannels value 4 and Max 4, and MaxNumberOfChannels
            // 4.
            model.NumberOfActiveChannels.Value = properties.MultiChannelMaxNumberOfChannels.Value;
            model.NumberOfActiveChannels.Max = properties.MultiChannelMaxNumberOfChannels.Value;
            model.MaxNumberOfChannels = properties.MultiChannelMaxNumberOfChannels.Value;
        }

        if (properties.MultiChannelLanralinMinCurrentSum != null)
        {
            model.SumMinValue = properties.MultiChannelLanralinMinCurrentSum.Value;
        }

        if (properties.MultiChannelLanralinMaxCurrentSum != null)
        {
            model.SumMaxValue = properties.MultiChannelLanralinMaxCurrentSum.Value;
        }

        // Channel currents are updated even when the count and sum properties were null.
        UpdateCurrentsValues(properties, model);
    }

    private static void UpdateCurrentsValues(IPropertiesLanralinMultiChannel aocmcProperties, LanralinMultiChannelViewModelData model)
    {
        // The list holds minimum/maximum pairs in channel order, so entry 2k is the minimum and
        // 2k+1 the maximum for the k-th channel counted from zero.
        var inputParameters = new List<int?>
                                  {
                                      aocmcProperties.MultiChannelLanralinMinCurrentChannel1,
                                      aocmcProperties.MultiChannelLanralinMaxCurrentChannel1,
                                      aocmcProperties.MultiChannelLanralinMinCurrentChannel2,
                                      aocmcProperties.MultiChannelLanralinMaxCurrentChannel2,
                                      aocmcProperties.MultiChannelLanralinMinCurrentChannel3,
                                      aocmcProperties.MultiChannelLanralinMaxCurrentChannel3,
                                      aocmcProperties.MultiChannelLanralinMinCurrentChannel4,
                                      aocmcProperties.MultiChannelLanralinMaxCurrentChannel4,
                                      aocmcProperties.MultiChannelLanralinMinCurrentChannel5,
                                      aocmcProperties.MultiChannelLanralinMaxCurrentChannel5,
                                      aocmcProperties.MultiChannelLanralinMinCurrentChannel6,
                                      aocmcProperties.MultiChannelLanralinMaxCurrentChannel6,
                                  };

        // Edits go to a clone and are copied back at the end, so model.Currents receives all
        // channel changes in a single Copy.
        var copy = (ContainerParameter<LanralinChannel>)model.Currents.Clone();
        using (var channel = copy.Parameters.GetEnumerator())
        {
            int counter = 0;
            while (channel.MoveNext())
            {
                bool minCorrect = false;
                bool maxCorrect = false;

                int minValue = 0;
                int maxValue = 0;

                // counter moves on by two for every channel, even a skipped one; the third channel
                // reads entries 4 and 5. The list has twelve entries, so a container with more
                // than six channels makes this index throw ArgumentOutOfRangeException.
                if (inputParameters[counter] != null)
                {
                    minValue = inputParameters[counter].Value;
                    minCorrect = true;
                }

                counter++;

                if (inputParameters[counter] != null)
                {
                    maxValue = inputParameters[counter].Value;
                    maxCorrect = true;
                }

                counter++;

                // A channel changes only when both bounds are present; if either is null, it keeps
                // its earlier range and value.
                if (!minCorrect || !maxCorrect)
                {
                    continue;
                }

                channel.Current.Channel.Min = minValue;
                channel.Current.Channel.Max = maxValue;
                // Each updated channel starts at its lower bound; for example, a minimum of 4 and
                // a maximum of 20 give Min 4, Max 20 and Value 4.
                channel.Current.Channel.Value = minValue;
            }
        }

        model.Currents.Copy(copy);
    }
}
