using DeviceLayerInterface.FeatureProperties;
using FeatureControlsInterfaceSelection;
using FeatureGenerics.ViewModel;

internal static partial class ControlsInterfaceSelectionValidator
{
    /// <summary>
    /// Offers the interfaces the device lists as the available ones, each named by its interface
    /// id; the selection's maximum follows their count. Without such a list the model is left as
    /// it is.
    /// </summary>
    /// <param name="properties">Interface selection properties of the device, or null.</param>
    /// <param name="model">View model to be validated.</param>
    private static void ValidateViewModel(IPropertiesInterfaceSelection properties, ControlsInterfaceSelectionViewModelData model)
    {
        if (properties == null || properties.AvailableInterfaces == null)
        {
            return;
        }

        var availableInterfaces = new ContainerParameter<Parameter<string>>(ControlsInterfaceSelectionParameters.AvailableInterfaces, Strings.LocalizedTextOne);
        foreach (var interfaceId in properties.AvailableInterfaces)
        {
            availableInterfaces.Parameters.Add(new Parameter<string>(interfaceId) { Value = interfaceId });
        }

        model.AvailableInterfaces = availableInterfaces;
    }
}
