/// <summary>
/// Where the driver keeps its emergency settings: the action bank holds one byte per setting, the
/// command bank takes command entries.
/// </summary>
internal enum DeviceMemoryBank : ushort
{
    Action = 0xE0,
    Command = 0xE1
}

/// <summary>
/// Places of the settings in the action bank, after the bank's header bytes.
/// </summary>
internal enum Address : byte
{
    Emergency = 3,
    EmergencyDimmingEnable = 4,
    EmergencyAutoTestEnable = 5
}

internal enum DataLength : byte
{
    Emergency = 1
}

/// <summary>
/// Places in a level entry: the level, then the flags.
/// </summary>
internal enum BufferType
{
    Data = 0,
    PecOriPor = 1
}

internal enum BitMask : byte
{
    EmergencyStart = 0x01
}

/// <summary>
/// Commands of the command bank: set the emergency level, or run the code in the entry.
/// </summary>
internal enum CommandAddress : byte
{
    Emergency = 1,
    CommandBufferEntry = 2
}

/// <summary>
/// Codes run by a command buffer entry.
/// </summary>
internal enum CommandBufferEntry : byte
{
    EmergencyAutoTestEnable = 1,
    EmergencyAutoTestDisable = 2,
    EmergencyPotentiometerDimmingEnable = 3,
    EmergencyPotentiometerDimmingDisable = 4
}

internal enum Enable : byte
{
    Enabled = 1
}
