/// <summary>
/// The rights the user's licence grants on features (<see cref="LicenseManager"/> asks the native
/// licence library).
/// </summary>
internal abstract class DevicePrivileges
{
    public abstract bool IsOperationAllowedOnFeature(Feature2 feature, FeatureOperation operation);

    /// <summary>
    /// Whether the feature may be shown and created at all.
    /// </summary>
    public abstract bool IsCreateFeatureButtonAllowed(Feature2 feature);

    public bool CheckPrivileges(Feature2 feature, FeatureOperation operation)
    {
        return IsOperationAllowedOnFeature(feature, operation);
    }

    public bool IsVisible(Feature2 feature)
    {
        return IsCreateFeatureButtonAllowed(feature);
    }

    /// <summary>
    /// The right for an action of the data handler facade: reading and verifying need the
    /// configuration read, writing and resetting the configuration write, saving, loading and
    /// importing their own operations.
    /// </summary>
    public bool HasPrivilege(Feature2 feature, PrivilegeKind kind)
    {
        switch (kind)
        {
            case PrivilegeKind.Read:
            case PrivilegeKind.Verify:
                return CheckPrivileges(feature, FeatureOperation.ReadConfigurations);
            case PrivilegeKind.Write:
            case PrivilegeKind.Reset:
                return CheckPrivileges(feature, FeatureOperation.WriteConfigurations);
            case PrivilegeKind.Save:
                return CheckPrivileges(feature, FeatureOperation.SaveConfigurations);
            case PrivilegeKind.Load:
                return CheckPrivileges(feature, FeatureOperation.LoadConfigurations);
            default:
                return CheckPrivileges(feature, FeatureOperation.LoadEnabled);
        }
    }
}
