/// <summary>
/// Where the step dimming settings lie in the driver's tuning data bank: the enabled flag at
/// CfgTuningDataAddress, then a block holding the mode and the dim levels at the indexes below
/// (the bytes between them are not used by this feature).
/// </summary>
internal static class MemoryBanksAndOffsets
{
    internal const ushort TuningDataBank = 0x00C0;
    internal const byte CfgTuningDataAddress = 3;
    internal const byte StepDimmingTuningDataSize = 8;

    internal const byte StepDimModeIndex = Byte0;
    internal const byte StepDimBiLevelActiveDimLevelIndex = Byte1;
    internal const byte StepDimTriLevelLine1ActiveDimLevelIndex = Byte2;
    internal const byte StepDimTriLevelLine2ActiveDimLevelIndex = Byte6;

    internal const byte Byte0 = 0;
    internal const byte Byte1 = 1;
    internal const byte Byte2 = 2;
    internal const byte Byte6 = 6;
}
