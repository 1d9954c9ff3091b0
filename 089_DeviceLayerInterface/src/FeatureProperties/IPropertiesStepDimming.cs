namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the StepDimming feature reads.
    /// </summary>
    public interface IPropertiesStepDimming
    {
        bool? StepDimmingHasEnabled { get; }

        int? BiMinDimLevel { get; }

        int? BiMaxDimLevel { get; }

        int? TriLine1MinDimLevel { get; }

        int? TriLine1MaxDimLevel { get; }

        int? TriLine2MinDimLevel { get; }

        int? TriLine2MaxDimLevel { get; }
    }
}
