using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureDynadimmer;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;

/// <summary>
/// Copies a driver's stored dynadim settings into the screen model and then replaces its schedule
/// with a fixed five-step default profile.
/// </summary>
internal static class DynadimPropertiesMapper
{
    /// <summary>
    /// Validates and links the data from the properties to the view model. If there is an issue will throw and
    /// exception.
    /// </summary>
    /// <param name="properties">The feature properties holding the feature</param>
    /// <param name="model">The view model to populate</param>
    internal static void ApplyDeviceProperties(IDeviceProperties properties, FeatureViewModel model)
    {
        // The null check comes before the type check, so a missing model is reported separately
        // from a model of the wrong type.
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }
        if (!(model is DynadimmerViewModelData pm1))
        {
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }

        // A properties object that is not IPropertiesDynadimmer arrives as null, so only the
        // defaults below are applied.
        ApplyDeviceProperties(properties as IPropertiesDynadimmer, pm1);
    }

    /// <summary>
    /// Validates and links the data from the properties to the view model. If there is an issue will throw and
    /// exception.
    /// </summary>
    /// <param name="properties">The feature properties holding the feature</param>
    /// <param name="model">The view model to populate</param>
    private static void ApplyDeviceProperties(IPropertiesDynadimmer properties, DynadimmerViewModelData model)
    {
        model.FillStartOfGraph = true;
        // The midnight offset range is set on every call, even when no properties are given.
        model.MidnightOffset.Min = 0;
        model.MidnightOffset.Max = DynadimDataStrings.MaximumMidnightLine;

        // With null properties, the time-based type, override flag and minimum dim level keep
        // whatever the model already holds.
        if (properties != null)
        {
            // Each stored setting overwrites the model only when the stored value is present.
            if (properties.ShowTimeBased != null)
            {
                model.TimeBasedType = (DynadimTimeBased)properties.ShowTimeBased;
            }
            if (properties.ShowOverride != null)
            {
                model.HasOverride = (bool)properties.ShowOverride;
            }
            if (properties.MinimumDimLevel != null)
            {
                model.MinDimLevel.Value = (int)properties.MinimumDimLevel;
            }
        }

        // These two flags are always switched on, whatever the stored properties say.
        model.HasEnabled = true;
        model.HasFadeTime = true;

        // Clearing first stops repeated calls from piling up points. The schedule never comes from
        // the stored properties; it is always this default.
        model.Schedule.Parameters.Clear();
        DynadimScene point;
        point = new DynadimScene();
        // The date part is the same on every point, and the points are added in the order shown
        // here.
        point.Time.Value = new DateTime(2000, 1, 1, 0, 33, 1, 1);
        point.DimLevel.Value = 44;
        model.Schedule.Parameters.Add(point);
        point = new DynadimScene();
        point.Time.Value = new DateTime(2000, 1, 1, 0, 1, 1, 1);
        point.DimLevel.Value = 89;
        model.Schedule.Parameters.Add(point);
        point = new DynadimScene();
        point.Time.Value = new DateTime(2000, 1, 1, 2, 0, 1, 1);
        point.DimLevel.Value = 88;
        model.Schedule.Parameters.Add(point);
        point = new DynadimScene();
        point.Time.Value = new DateTime(2000, 1, 1, 4, 43, 1, 1);
        point.DimLevel.Value = 85;
        model.Schedule.Parameters.Add(point);
        point = new DynadimScene();
        point.Time.Value = new DateTime(2000, 1, 1, 11, 43, 1, 1);
        point.DimLevel.Value = 67;
        model.Schedule.Parameters.Add(point);
    }
}
