using System;
using Utility;

/// <summary>
/// The level of a device a feature script works on.
/// </summary>
internal enum FeatureLevel
{
    OUTPUTS
}

/// <summary>
/// Marks a feature script with the kind of feature it handles.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
internal sealed class FeatureTypeAttribute : Attribute
{
    public FeatureTypeAttribute(FeatureType type)
    {
        Type = type;
    }

    public FeatureType Type { get; }
}

/// <summary>
/// Marks a feature script with the level of the device it works on.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
internal sealed class FeatureLevelAttribute : Attribute
{
    public FeatureLevelAttribute(FeatureLevel level)
    {
        Level = level;
    }

    public FeatureLevel Level { get; }
}
