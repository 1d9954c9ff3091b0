using System;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureAlo;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using Utility;

/// <summary>
/// Class containing the Alo validator
/// </summary>
internal static class ViewModelInitializer
{
    /// <summary>
    /// A null model throws ArgumentException, and a model of another type throws
    /// InvalidCastException.
    /// </summary>
    internal static void ApplyProperties(IDeviceProperties properties, FeatureViewModel model)
    {
        if (model == null)
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);

        if (!(model is AloViewModelData aloModel))
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));

        // Properties that do not implement IPropertiesAlo become null, and then nothing is
        // changed.
        ApplyProperties(properties as IPropertiesAlo, aloModel);
    }

    /// <summary>
    /// Function to set the Alo properties based on the given <see cref="IDeviceProperties"/> properties.
    /// </summary>
    /// <param name="properties"><see cref="IDeviceProperties"/> of the device containing the Alo feature.</param>
    /// <param name="model">Viewmodel for Alo.</param>
    private static void ApplyProperties(IPropertiesAlo properties, AloViewModelData model)
    {
        //If the properties are null return immediately and don't set anything
        if (properties == null)
            return;

        //Set the value limits when given
        if (properties.AloValueMin.HasValue)
            model.AloValue.Min = properties.AloValueMin.Value;
        if (properties.AloValueMax.HasValue)
            model.AloValue.Max = properties.AloValueMax.Value;
    }
}
