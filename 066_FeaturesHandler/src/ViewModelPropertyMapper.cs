using System;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeaturesHandler.ViewModel;

/// <summary>
/// Provide methods for MTP Outdoor lighting ViewModel.
/// </summary>
internal static class ViewModelPropertyMapper
{
    /// <summary>
    /// Reads the properties.
    /// </summary>
    /// <param name="properties">IProperties object.</param>
    /// <param name="model">FeatureViewModel object.</param>
    /// <exception cref="System.ArgumentException">If model is NULL.</exception>
    /// <exception cref="System.InvalidCastException">Properties cannot be convert to specific type.</exception>
    public static void MapDeviceProperties(IDeviceProperties properties, FeatureViewModel model)
    {
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        // Any model that is not MTPOutdoorViewModelData is rejected, and the message carries its
        // FeatureId so the failing feature can be identified.
        if (!(model is MTPOutdoorViewModelData typedModel))
        {
            throw new InvalidCastException(
                string.Format(StringsViewModel.MTPOutdoorViewModel_InvalidCastException, model.FeatureId));
        }

        // The properties are cast to IPropertiesMtpIndoor with "as", so a properties object of any
        // other type arrives as null and nothing is copied, with no error.
        ReadProperties(
            properties as IPropertiesMtpIndoor,
            typedModel);
    }

    /// <summary>
    /// Reads the properties.
    /// </summary>
    /// <param name="properties">IPropertiesMtpIndoor object.</param>
    /// <param name="model">MTPOutdoorViewModelData object.</param>
    private static void ReadProperties(IPropertiesMtpIndoor properties, MTPOutdoorViewModelData model)
    {
        if (properties != null)
        {
            // Each value is copied only when the device reports it, so a null flag leaves the
            // model's current value unchanged.
            if (properties.HasLedLightEngines != null)
            {
                model.HasMTPExtend = properties.HasLedLightEngines.Value;
            }

            if (properties.MtpEnabled != null)
            {
                model.FeatureEnabled = properties.MtpEnabled.Value;
            }
        }
    }
}
