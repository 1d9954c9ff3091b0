/*
 * Fills an Lpt view model's list of selectable test ids from the device's test id mask, then
 * revalidates the model. The internal Validate rejects null or wrongly typed models. It then calls
 * the private overload, which does nothing when the properties do not implement IPropertiesLpt.
 */
using System;
using System.Collections;
using System.Linq;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureLpt
{
    internal static class LptViewModelInitializer
    {
        internal static void Validate(IDeviceProperties properties, FeatureViewModel model)
        {
            if (model == null)
            {
                throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);
            }
            if (!(model is LptViewModelData))
            {
                throw new InvalidCastException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
            }

            Validate(properties as IPropertiesLpt, (LptViewModelData)model);
        }

        private static void Validate(IPropertiesLpt properties,LptViewModelData model)
        {
            if (properties == null)
            {
                return;
            }

            if (properties.LptTestIdMask != null && properties.LptTestIdMask.Count > 0)
            {
                // A set bit at index i excludes test id i and a clear bit makes it selectable;
                // bitMap[i] throws if TestId.Max lies beyond the mask's bit count.
                var bitMap = new BitArray(properties.LptTestIdMask.ToArray());
                model.AvailableTestId.Clear();
                for (int i = model.TestId.Min; i <= model.TestId.Max; i++)
                {
                    if (bitMap[i] == false)
                    {
                        model.AvailableTestId.Add((byte)i);
                    }
                }

                // The loop runs upward from Min, so the lowest free id is chosen: with Min 0 and
                // mask bits 1,1,0, ids 0 and 1 are excluded and TestId becomes 2. If every id is
                // masked, TestId keeps its current value.
                if (model.AvailableTestId.Any())
                {
                    model.TestId.Value = model.AvailableTestId.First();
                }
                model.Validate();
            }
        }
    }
}
