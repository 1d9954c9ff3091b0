namespace Utility
{
    /// <summary>
    /// The identity every group of feature keys reports: its feature id and the names shown for it.
    /// </summary>
    public interface IFeatures
    {
        string FeatureId { get; }
        string LongName { get; }
        string ShortName { get; }
    }
}
