/*
 * Copies limits reported by a device onto a matching view model. The public overload first rejects
 * a null or wrongly typed model, then narrows both arguments. If the properties object does not
 * implement the bridge load interface, the `as` cast yields null and nothing changes.
 */
using Utility;
using FeatureGenerics.ViewModel;
using FeatureSrBridgeLoadSpecification;

internal static class ViewModelPropertyMapper
{
    internal static void ApplyProperties(DeviceLayerInterface.IDeviceProperties properties, FeatureViewModel model)
    {
        if (model == null)
        {
            throw (new System.ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull));
        }
        if (!(model is SrBridgeLoadSpecificationViewModelData))
        {
            throw (new System.InvalidCastException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId)));
        }

        ApplyProperties(properties as DeviceLayerInterface.FeatureProperties.IPropertiesSrBridgeLoadSpecification, (SrBridgeLoadSpecificationViewModelData)model);
    }
    private static void ApplyProperties(DeviceLayerInterface.FeatureProperties.IPropertiesSrBridgeLoadSpecification properties, SrBridgeLoadSpecificationViewModelData model)
    {
        if (properties == null) return;
        // Only the maximum moves: if the device reports 12, Max becomes 12 while Min and Value
        // keep their current values.
        if (properties.SrbMaxPowerLimit != null) { model.PowerLimit.Max = properties.SrbMaxPowerLimit.Value; }
    }
}
