/*
 * Copies the min-dim-level device properties into a MinDimLevel1To10V view model. The entry point
 * checks the model first, then fills the scalar settings, then builds the list of selectable
 * dimming curves. Version-dependent defaults are applied first and are then overwritten by any
 * non-null device value. When the properties object does not implement the min-dim interface, only
 * the version defaults and the full fallback curve list are applied.
 */
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureMinDimLevel1To10V;
using System;
using System.Linq;

/// <summary>
/// Class to manage common data records between ViewModel and Device Layer
/// </summary>
internal static class MinDimFeatureMapper
{
    /// <summary>
    /// Throws before changing anything if the model is null or is another view-model type.
    /// Properties may be null or of another interface, because the `as` casts turn either case into
    /// null, and the helpers treat null as nothing reported.
    /// </summary>
    internal static void SyncViewModel(IDeviceProperties properties, FeatureViewModel model)
    {
        if (model == null)
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);

        if (!(model is MinDimLevel1To10VViewModelData forMinDimLevel1To10VVM))
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        MinDimFeatureMapper.SetData(properties as IPropertiesMinDimLevel1To10V, forMinDimLevel1To10VVM);
        MinDimFeatureMapper.SetCurves(properties as IPropertiesMinDimLevel1To10V, forMinDimLevel1To10VVM);
    }

    private static void SetData(IPropertiesMinDimLevel1To10V properties, MinDimLevel1To10VViewModelData model)
    {
        // Version defaults must run first so the device values below can overwrite them. For
        // example, a version 0 model gets HasEnabled true here but ends up false if the device
        // reports MinDimLvl1To10VHasEnabled false.
        SetData(model);

        if (properties == null)
            return;

        if (properties.MinDimLvl1To10VMin != null)
        {
            // The device minimum becomes the original value, the lower bound and the starting
            // value, so the light level opens at its minimum.
            model.OriginalMinDimLevel = (int)properties.MinDimLvl1To10VMin;
            model.LightLevel.Min = (int)properties.MinDimLvl1To10VMin;
            model.LightLevel.Value = (int)properties.MinDimLvl1To10VMin;
        }
        if (properties.MinDimLvl1To10VMax != null)
            model.LightLevel.Max = (int)properties.MinDimLvl1To10VMax;

        if (properties.MinDimLvl1To10VCurveSelection != null)
            model.HasCurveSelection = (bool)properties.MinDimLvl1To10VCurveSelection;

        // Dim-to-off is read from the device only for version 1 and later. For version 3 this
        // replaces the false default set earlier.
        if (model.FeatureVersion >= 1 && (properties.HasDimToOff != null))
            model.HasDimToOff = (bool)properties.HasDimToOff;

        if (properties.MinDimLvl1To10VHasEnabled != null)
            model.HasEnabled = (bool)properties.MinDimLvl1To10VHasEnabled;
    }

    private static void SetCurves(IPropertiesMinDimLevel1To10V properties, MinDimLevel1To10VViewModelData model)
    {
        // Keys are curve ids from 0 to 5, mapped to their display names.
        var availableCurves = new System.Collections.Generic.Dictionary<byte, string>();

        if (properties != null)
        {
            // The calls run in the order 2, 0, 3, 1, so the curved curve is added first whenever
            // the device offers it.
            AddCurvedSelectableLinearIfEnabled(properties, availableCurves, 2);
            AddLinearSelectableLinearIfEnabled(properties, availableCurves, 0);
            AddLinear1To9VSelectableLinearIfEnabled(properties, availableCurves, 3);
            AddLogarithmicSelectableLinearIfEnabled(properties, availableCurves, 1);

            if (model.FeatureVersion >= 1)
            {
                AddReversedLinearSelectableLinearIfEnabled(properties, availableCurves, 4);
                AddReversed0to5VLinearSelectableLinearIfEnabled(properties, availableCurves, 5);
            }
        }

        // When the device offers no curve, or properties are null, every curve for this version is
        // offered. This also keeps First() below from throwing on an empty dictionary.
        if (availableCurves.Count == 0)
        {
            availableCurves.Add(2, Strings.CurvedCurveName);
            availableCurves.Add(0, Strings.Linear1To8VCurveName);
            availableCurves.Add(3, Strings.Linear1To9VCurveName);
            availableCurves.Add(1, Strings.Log1To8VCurveName);

            if (model.FeatureVersion >= 1)
            {
                availableCurves.Add(4, Strings.ReversedLinear1To9VCurveName);
                availableCurves.Add(5, Strings.ReversedLinear0To5VCurveName);
            }
        }

        // Selects the first enumerated entry, which follows the Add order above.
        model.CurveSelection.Value = availableCurves.First().Key;
        model.AvailableCurves = availableCurves;
    }

    private static void AddCurvedSelectableLinearIfEnabled(IPropertiesMinDimLevel1To10V properties, System.Collections.Generic.Dictionary<byte, string> curves, byte index)
    {
        // A null flag counts as not selectable, the same as false. Each index is passed only once
        // per SetCurves call, so Add never meets a duplicate key.
        if (properties.MinDimLvl1To10VCurvedSelectable != null && (bool)properties.MinDimLvl1To10VCurvedSelectable)
        {
            curves.Add(index, Strings.CurvedCurveName);
        }
    }

    private static void AddLinearSelectableLinearIfEnabled(IPropertiesMinDimLevel1To10V properties, System.Collections.Generic.Dictionary<byte, string> curves, byte index)
    {
        if (properties.MinDimLvl1To8VLinearSelectable != null && (bool)properties.MinDimLvl1To8VLinearSelectable)
        {
            curves.Add(index, Strings.Linear1To8VCurveName);
        }
    }

    private static void AddLinear1To9VSelectableLinearIfEnabled(IPropertiesMinDimLevel1To10V properties, System.Collections.Generic.Dictionary<byte, string> curves, byte index)
    {
        if (properties.MinDimLvl1To9VLinearSelectable != null && (bool)properties.MinDimLvl1To9VLinearSelectable)
        {
            curves.Add(index, Strings.Linear1To9VCurveName);
        }
    }

    private static void AddLogarithmicSelectableLinearIfEnabled(IPropertiesMinDimLevel1To10V properties, System.Collections.Generic.Dictionary<byte, string> curves, byte index)
    {
        if (properties.MinDimLvl1To8VLogSelectable != null && (bool)properties.MinDimLvl1To8VLogSelectable)
        {
            curves.Add(index, Strings.Log1To8VCurveName);
        }
    }

    private static void AddReversedLinearSelectableLinearIfEnabled(IPropertiesMinDimLevel1To10V properties, System.Collections.Generic.Dictionary<byte, string> curves, byte index)
    {
        if (properties.MinDimLvl1To9VReversedLinearSelectable != null && (bool)properties.MinDimLvl1To9VReversedLinearSelectable)
        {
            curves.Add(index, Strings.ReversedLinear1To9VCurveName);
        }
    }

    private static void AddReversed0to5VLinearSelectableLinearIfEnabled(IPropertiesMinDimLevel1To10V properties, System.Collections.Generic.Dictionary<byte, string> curves, byte index)
    {
        if (properties.MinDimLvl0To5VReversedLinearSelectable != null && (bool)properties.MinDimLvl0To5VReversedLinearSelectable)
        {
            curves.Add(index, Strings.ReversedLinear0To5VCurveName);
        }
    }
    /// <summary>
    /// Sets the per-version defaults. Version 0 marks HasEnabled true, version 4 turns the feature
    /// on, and versions 5 and above clear HasEnabled. Version 3 also clears HasDimToOff. Versions 1
    /// and 2 keep whatever the model already holds.
    /// </summary>
    private static void SetData(MinDimLevel1To10VViewModelData model)
    {
        if (model.FeatureVersion == 0)
        {
            model.HasEnabled = true;
        }
        else if (model.FeatureVersion == 4)
        {
            model.FeatureEnabled = true;
        }
        else if (model.FeatureVersion >= 5)
        {
            model.HasEnabled = false;
        }

        if (model.FeatureVersion == 3)
        {
            model.HasDimToOff = false;
        }
    }
}
