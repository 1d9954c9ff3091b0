/// <summary>
/// The scenes bank of the scenes script: enabled flag at the timer reference, the time-based and
/// override status two bytes on, the midnight line eight bytes on, then the scene count and the
/// scenes, one line each.
/// </summary>
internal static class DynadimmerMemoryBankAddress
{
    internal const ushort Scenes = 0x0140;
    internal const ushort MinimumDimLevel = 0x0141;

    internal const byte TimerReference = 3;
    internal const byte ScenesCount = 13;
    internal const byte Scene1 = 14;
    internal const byte SceneLine = 11;

    /// <summary>
    /// Hour and minute of an unused scene line.
    /// </summary>
    internal const byte EmptyScene = 0xFF;
}

/// <summary>
/// Banks of the LED dimmer: the settings with the override flag, the scenes, and the bank that
/// holds the midnight line.
/// </summary>
internal static class FLPB8Memory
{
    internal const ushort LpcSettingsBankNum = 0x0150;
    internal const ushort LpcScenes4BankNum = 0x0151;
    internal const ushort LpcScenes4to5BankNum = 0x0152;

    internal const byte LpcSettingsRegEnableDynaLed = 3;
}

internal enum DynadimFeatureVersion
{
    v2 = 2
}
