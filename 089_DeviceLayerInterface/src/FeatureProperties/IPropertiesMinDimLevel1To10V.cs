namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the MinDimLevel1To10V feature reads.
    /// </summary>
    public interface IPropertiesMinDimLevel1To10V
    {
        bool? HasDimToOff { get; }

        bool? MinDimLvl0To5VReversedLinearSelectable { get; }

        bool? MinDimLvl1To10VCurveSelection { get; }

        bool? MinDimLvl1To10VCurvedSelectable { get; }

        bool? MinDimLvl1To10VHasEnabled { get; }

        int? MinDimLvl1To10VMax { get; }

        int? MinDimLvl1To10VMin { get; }

        bool? MinDimLvl1To8VLinearSelectable { get; }

        bool? MinDimLvl1To8VLogSelectable { get; }

        bool? MinDimLvl1To9VLinearSelectable { get; }

        bool? MinDimLvl1To9VReversedLinearSelectable { get; }
    }
}
