using System.Collections.Generic;
using System.Linq;
using NfcCommunication;

internal abstract partial class ResponseProcessor
{
    /// <summary>
    /// Sets the cached dirty bits of the given banks to valueToSet (a set bit is clean) and renews
    /// the parity bit. When the given banks are all the writable banks, every bit is set at once.
    /// </summary>
    private CommunicationResult WriteMemoryBankDirtyFlags(List<ushort> allWritableMemoryBanks, List<ushort> memoryBankIds, bool valueToSet)
    {
        List<int> indices;
        var result = this.GetDirtyBitIndices(memoryBankIds, out indices);
        if (result.Result != ResultValue.Successful)
        {
            return result;
        }

        if (allWritableMemoryBanks != null && allWritableMemoryBanks.All(memoryBankIds.Contains))
        {
            this.SetDirtyByte(valueToSet);
        }
        else
        {
            this.SetDirtyByte(indices, valueToSet);
        }

        this.UpdateCheckSumByte();
        return new CommunicationResult(ResultValue.Successful, this._nfcDataStructure.DirtyBytesMb);
    }
}
