using System.Collections.Generic;

/// <summary>
/// The entries to read from each memory bank of a device.
/// </summary>
internal class MemoryLayout
{
    internal Dictionary<CapabilityKey, List<BankEntry>> MemoryBanks { get; set; }
}
