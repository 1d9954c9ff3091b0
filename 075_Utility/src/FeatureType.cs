namespace Utility
{
    /// <summary>
    /// The kind of a feature; Unknown where none is given.
    /// </summary>
    public enum FeatureType
    {
        Unknown,
        MODULE
    }
}
