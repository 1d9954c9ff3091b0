using System;

namespace Utility
{
    /// <summary>
    /// A feature as a device reports it: id, version and the optional extension that tells
    /// instances of one feature apart. Settings compare by value, so lists of them find equal
    /// settings held in other objects.
    /// </summary>
    public interface IFeatureSettings : IEquatable<IFeatureSettings>
    {
        string FeatureId { get; }
        int FeatureVersion { get; }
        int? FeatureIdExtension { get; }
    }
}
