namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the Cct feature reads.
    /// </summary>
    public interface IPropertiesCct
    {
        CctMode? CctMode { get; }

        int? CctTotalList { get; }

        int? CctValue1 { get; }

        int? CctValue2 { get; }

        int? CctValue3 { get; }

        int? CctValue4 { get; }

        int? CctValue5 { get; }

        int? CctValue6 { get; }

        int? CctValue7 { get; }

        int? CctValue8 { get; }

        int? CctValue9 { get; }

        int? CctValue10 { get; }
    }
}
