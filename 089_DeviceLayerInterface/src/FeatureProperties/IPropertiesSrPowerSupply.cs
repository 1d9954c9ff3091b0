namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the SrPowerSupply feature reads.
    /// </summary>
    public interface IPropertiesSrPowerSupply
    {
        bool? HasSrPsuAutoDisable { get; }

        bool? HasSrPsuCurrentSelect { get; }

        bool? HasSrPsuHeartBeat { get; }

        bool? HasSrPsuLastGasp { get; }
    }
}
