/*
 * Fills a CCT view model from device properties. ApplyViewModel checks the model's type.
 * InitializeViewModel then copies the device's CCT mode, and in Normal mode it copies up to
 * CctTotalList of the ten CctValue slots into CctList before validating.
 */
using FeatureCct;
using FeatureCct.Languages;
using System;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics.ViewModel;

static class CctPropertyMapper
{
    public static void ApplyViewModel(IDeviceProperties properties, FeatureViewModel model)
    {
        if (model is null)
            throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);

        if (!(model is CctViewModel cctModel))
            throw new InvalidCastException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));

        // A properties object that does not implement IPropertiesCct arrives as null and leaves
        // the model unchanged.
        InitializeViewModel(properties as IPropertiesCct, cctModel);
    }

    /// <summary>
    /// Any device value other than Normal or Custom throws.
    /// </summary>
    private static FeatureCct.CctMode ReadCctMode(DeviceLayerInterface.CctMode cctMode)
    {
        switch (cctMode)
        {
            case DeviceLayerInterface.CctMode.Normal:
                return FeatureCct.CctMode.Normal;
            case DeviceLayerInterface.CctMode.Custom:
                return FeatureCct.CctMode.Custom;
            default:
                throw new ArgumentException("CCT Mode magic values");
        }
    }

    private static void InitializeViewModel(IPropertiesCct properties, CctViewModelData model)
    {
        if (properties is null)
            return;

        var cctMode = properties.CctMode;

        // With no mode reported, the model keeps its current CctModeValue, which then decides
        // whether the list is filled.
        if (cctMode.HasValue)
            model.CctModeValue = ReadCctMode(cctMode.Value);

        if (model.CctModeValue == FeatureCct.CctMode.Normal)
        {
            // A missing CctTotalList counts as 0, so no values are added.
            int Count;

            if (properties.CctTotalList.HasValue)
                Count = properties.CctTotalList.Value;
            else
                Count = 0;

            {
                var cctOfLightSourceList =
                    new int?[]
                    {
                        properties.CctValue1,
                        properties.CctValue2,
                        properties.CctValue3,
                        properties.CctValue4,
                        properties.CctValue5,
                        properties.CctValue6,
                        properties.CctValue7,
                        properties.CctValue8,
                        properties.CctValue9,
                        properties.CctValue10
                    };

                // Takes the first Count slots, stopping at 10 even when Count is larger, and skips
                // empty slots. For Count 3 with slots 5, null, 7, 9, the list gains 5 and 7,
                // appended to whatever CctList already holds.
                for (int num = 0; num < cctOfLightSourceList.Length; num++)
                {
                    if (num >= Count)
                        break;

                    if (!cctOfLightSourceList[num].HasValue)
                        continue;

                    model.CctList.Add(cctOfLightSourceList[num].Value);
                }
            }
        }

        model.Validate();
    }
}
