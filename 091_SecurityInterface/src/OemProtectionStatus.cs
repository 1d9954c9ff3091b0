namespace SecurityInterface
{
    /// <summary>
    /// The outcome of an OEM write or read protection check. A verified password is what lets a
    /// write go on, so the strategies' <see cref="ProtectionEnabled"/> and the workflow step's
    /// <see cref="OwpDisableSucess"/> share one value.
    /// </summary>
    public enum OemProtectionStatus
    {
        ProtectionEnabled,
        OwpDisableSucess = ProtectionEnabled,
        NoProtection,
        InvalidPassword,
        ProtectionDisabled,
        PasswordNotRequired,
        DeviceNotPasswordProtected,
        ViaDesktopIsPlugged
    }
}
