using System.Collections.Generic;
using NfcCommunication;

/// <summary>
/// Processor for a version 1 layout, and the base of the later ones.
/// </summary>
internal class NfcDataStructureV1Handler : ResponseProcessor
{
    private readonly DeviceState _state;

    internal NfcDataStructureV1Handler(NfcAdapter adapter, IdSource nfcDataStructure)
        : base(adapter, nfcDataStructure)
    {
        _state = nfcDataStructure;
        // Bytes 0 to 3 of a bank are its header, answered from the layout; the data follows.
        BaseAddress = 4;
    }

    /// <summary>
    /// Marks the given banks dirty on the tag.
    /// </summary>
    internal override CommunicationResult ReadMemoryBanks(List<ushort> memoryBankIds)
    {
        return WriteMemoryBanks(memoryBankIds);
    }

    /// <summary>
    /// A bank's dirty bit is the one at its slot; a bank the tag does not list has none.
    /// </summary>
    internal override CommunicationResult GetDirtyBitIndices(IEnumerable<ushort> memoryBankIds, out List<int> indices)
    {
        indices = new List<int>();
        foreach (var memoryBankId in memoryBankIds)
        {
            MemoryBankInfo memoryBank;
            if (!_state.FindMemoryBankId(memoryBankId, out memoryBank))
                return new CommunicationResult(ResultValue.NotFound, null);
            indices.Add(memoryBank.SlotIndex);
        }
        return new CommunicationResult(ResultValue.Successful, null);
    }
}

internal class NfcDataStructureV2Handler : NfcDataStructureV1Handler
{
    internal NfcDataStructureV2Handler(NfcAdapter adapter, BulkState nfcDataStructure)
        : base(adapter, nfcDataStructure)
    {
    }
}

internal class BasicProcessor : NfcDataStructureV2Handler
{
    internal BasicProcessor(NfcAdapter adapter, LengthSource nfcDataStructure)
        : base(adapter, nfcDataStructure)
    {
    }
}

internal class NfcDataStructureV4Handler : BasicProcessor
{
    internal NfcDataStructureV4Handler(NfcAdapter adapter, ExtendedState nfcDataStructure)
        : base(adapter, nfcDataStructure)
    {
    }
}

internal class NfcDataStructureV5Handler : NfcDataStructureV4Handler
{
    internal NfcDataStructureV5Handler(NfcAdapter adapter, TrimmedState nfcDataStructure)
        : base(adapter, nfcDataStructure)
    {
    }
}
