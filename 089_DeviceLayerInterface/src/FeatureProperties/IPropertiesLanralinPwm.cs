namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the LanralinPwm feature reads.
    /// </summary>
    public interface IPropertiesLanralinPwm
    {
        int? LanralinPwmNumberOfPoints { get; }

        int? LanralinPwmCurrentPoint1 { get; }

        int? LanralinPwmPulseWidthPoint1 { get; }

        int? LanralinPwmCurrentPoint2 { get; }

        int? LanralinPwmPulseWidthPoint2 { get; }

        int? LanralinPwmCurrentPoint3 { get; }

        int? LanralinPwmPulseWidthPoint3 { get; }

        int? LanralinPwmCurrentPoint4 { get; }

        int? LanralinPwmPulseWidthPoint4 { get; }
    }
}
