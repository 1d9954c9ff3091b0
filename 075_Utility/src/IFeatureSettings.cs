namespace Utility
{
    /// <summary>
    /// A feature as a device reports it: id, version and the optional extension that tells
    /// instances of one feature apart.
    /// </summary>
    public interface IFeatureSettings
    {
        string FeatureId { get; }
        int FeatureVersion { get; }
        int? FeatureIdExtension { get; }
    }
}
