using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The layout read from a tag's header: its flag bytes, its copy of the dirty bytes and the memory
/// banks it lists, keyed by bank id.
/// </summary>
internal class DeviceState
{
    private readonly Dictionary<ushort, MemoryBankInfo> _memoryBanks = new Dictionary<ushort, MemoryBankInfo>();

    public byte ExtendedFlag1 { get; set; }

    public byte ExtendedFlag2 { get; set; }

    public byte ExtendedFlag3 { get; set; }

    // The three flag bytes are the header's checksum, its version and its number of banks.
    public byte Checksum => ExtendedFlag1;

    public byte HeaderVersion => ExtendedFlag2;

    public int NumberOfHeaderMemoryBanks => ExtendedFlag3;

    public int NumberOfMemoryBanksTotal { get; set; }

    /// <summary>
    /// The header's copy of the dirty bytes, which the processors read and write as DirtyBytesMb.
    /// </summary>
    public byte[] Header { get; set; }

    public byte[] DirtyBytesMb
    {
        get { return Header; }
        set { Header = value; }
    }

    /// <summary>
    /// A bank id listed twice throws ArgumentException, as a header that cannot be parsed.
    /// </summary>
    public void AddMemoryBank(ushort memoryBankId, MemoryBankInfo memoryBank)
    {
        _memoryBanks.Add(memoryBankId, memoryBank);
    }

    public bool FindMemoryBankId(ushort memoryBankId, out MemoryBankInfo memoryBank)
    {
        return _memoryBanks.TryGetValue(memoryBankId, out memoryBank);
    }

    public List<ushort> GetAllMemoryBankIds()
    {
        return _memoryBanks.Keys.ToList();
    }

    /// <summary>
    /// Finds the bank whose dirty bit is at the given index, which is the bank's slot.
    /// </summary>
    public bool DirtyBankId(int index, out ushort memoryBankId)
    {
        var entry = _memoryBanks.FirstOrDefault(pair => pair.Value.SlotIndex == index);
        memoryBankId = entry.Key;
        return entry.Value != null;
    }
}

internal class IdSource : DeviceState
{
    public int DeviceId { get; set; }
}

internal class BulkState : IdSource
{
    public byte[] HeaderBytes { get; set; }
}

internal class LengthSource : BulkState
{
}

internal class ExtendedState : LengthSource
{
    public int PrimaryStatus { get; set; }

    public int SecondaryStatus { get; set; }
}

internal class TrimmedState : ExtendedState
{
}

/// <summary>
/// One bank record of the header. The parsers fill its fields in record order: where the bank
/// starts on the tag, its length and its version.
/// </summary>
internal class MemoryBankInfo
{
    public int Offset { get; set; }

    public byte Type { get; set; }

    public byte Id { get; set; }

    public int Index { get; set; }

    public int SlotIndex { get; set; }

    public int StartAddress => Offset;

    public byte MemoryBankLength => Type;

    public byte MemoryBankVersion => Id;
}
