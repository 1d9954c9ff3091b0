namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the Alo feature reads.
    /// </summary>
    public interface IPropertiesAlo
    {
        int? AloValueMin { get; }

        int? AloValueMax { get; }
    }
}
