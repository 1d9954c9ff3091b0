/// <summary>
/// The rights the user's licence grants on features (<see cref="LicenseManager"/> asks the native
/// licence library).
/// </summary>
internal abstract class DevicePrivileges
{
    // What the native licence library exchanges about plug-ins and the licence itself. The members
    // are the library's own and are not in the source; nothing in the program names one.

    /// <summary>
    /// A plug-in the licence grants rights on.
    /// </summary>
    public enum Plugin
    {
    }

    /// <summary>
    /// What may be done with a plug-in.
    /// </summary>
    public enum PluginOperation
    {
    }

    /// <summary>
    /// The outcome of handing the licence library new proxy settings.
    /// </summary>
    public enum ProxyUpdateResult
    {
    }

    /// <summary>
    /// The outcome of the licence library's check that the licence is genuine.
    /// </summary>
    public enum LicenseGenuineResult
    {
    }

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
