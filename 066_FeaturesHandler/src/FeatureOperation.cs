/// <summary>
/// What may be done with a feature, as the native licence library is asked about it. The feature
/// factory asks by number (enabled write 3, configuration write 12, enabled read 21, configuration
/// read 29); the names share those numbers.
/// </summary>
internal enum FeatureOperation
{
    WriteEnabled = 3,
    WriteConfigurations = 12,
    ReadEnabled = 21,
    ReadConfigurations = 29,
    SaveConfigurations,
    LoadEnabled,
    LoadConfigurations
}
