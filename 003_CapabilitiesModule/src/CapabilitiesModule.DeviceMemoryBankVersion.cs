/*
 * Picks, from a memory bank key's address, the builder that produces that bank's entry list for a
 * given version. Each method compares the address with values looked up in ValueTable, in a fixed
 * order, and passes the version to the first matching builder. An address that matches none gives
 * null, so callers must check for it. The two methods keep separate id lists, and the ids present
 * in both send node and bank entries through the same builder type.
 */
using System.Collections.Generic;

internal static class MemoryBankFactories
{
    /// <summary>
    /// Only the key's address is compared; the version is handed to the chosen builder unchanged,
    /// so the builder decides what each version yields.
    /// </summary>
    internal static List<CapabilityEntry> BuildNodeEntries(CapabilityKey memoryBank, int version)
    {
        ushort dcId = memoryBank.Address;

        // The checks run top to bottom and return on the first equal value, so if two lookups ever
        // gave the same number, the earlier builder would win.
        if (dcId == ValueTable.Get(108))
        {
            return NodeEntryBuilderA.Values(version);
        }

        if (dcId == ValueTable.Get(109))
        {
            return NodeEntryBuilderG.Values(version);
        }

        if (dcId == ValueTable.Get(110))
        {
            return NodeEntryBuilderH.Values(version);
        }

        if (dcId == ValueTable.Get(111))
        {
            return NodeEntryBuilderB.Values(version);
        }

        if (dcId == ValueTable.Get(132))
        {
            return NodeEntryBuilderI.Values(version);
        }

        if (dcId == ValueTable.Get(112))
        {
            return BankEntryBuilderA.Values(version);
        }

        if (dcId == ValueTable.Get(107))
        {
            return BankEntryBuilderB.Values(version);
        }

        if (dcId == ValueTable.Get(113))
        {
            return NodeEntryBuilderL.Values(version);
        }

        if (dcId == ValueTable.Get(133))
        {
            return NodeEntryBuilderJ.Values(version);
        }

        if (dcId == ValueTable.Get(114))
        {
            return NodeEntryBuilderK.Values(version);
        }

        if (dcId == ValueTable.Get(13))
        {
            return NodeEntryBuilderC.Values(version);
        }

        if (dcId == ValueTable.Get(115))
        {
            return NodeEntryBuilderD.Values(version);
        }

        if (dcId == ValueTable.Get(116))
        {
            return NodeEntryBuilderE.Values(version);
        }

        if (dcId == ValueTable.Get(117))
        {
            return NodeEntryBuilderF.Values(version);
        }

        // Reached when the address matches none of the ids above; the result is null, not an empty
        // list.
        return null;
    }

    /// <summary>
    /// Here only the ids also listed in BuildNodeEntries go to NodeEntryBuilder types, through
    /// their BankValues; every other id goes to a BankEntryBuilder.
    /// </summary>
    internal static List<BankEntry> BuildBankEntries(CapabilityKey memoryBank, int version)
    {
        ushort dcId = memoryBank.Address;

        if (dcId == ValueTable.Get(108))
        {
            return NodeEntryBuilderA.BankValues(version);
        }

        if (dcId == ValueTable.Get(135))
        {
            return BankEntryBuilderH.BankValues(version);
        }

        if (dcId == ValueTable.Get(136))
        {
            return BankEntryBuilderG.BankValues(version);
        }

        if (dcId == ValueTable.Get(137))
        {
            return BankEntryBuilderC.BankValues(version);
        }

        if (dcId == ValueTable.Get(134))
        {
            return BankEntryBuilderD.BankValues(version);
        }

        if (dcId == ValueTable.Get(139))
        {
            return BankEntryBuilderI.BankValues(version);
        }

        if (dcId == ValueTable.Get(140))
        {
            return BankEntryBuilderF.BankValues(version);
        }

        if (dcId == ValueTable.Get(138))
        {
            return BankEntryBuilderE.BankValues(version);
        }

        if (dcId == ValueTable.Get(141))
        {
            return BankEntryBuilderJ.BankValues(version);
        }

        if (dcId == ValueTable.Get(13))
        {
            return NodeEntryBuilderC.BankValues(version);
        }

        if (dcId == ValueTable.Get(117))
        {
            return NodeEntryBuilderF.BankValues(version);
        }

        // As in BuildNodeEntries, an unmatched address gives null.
        return null;
    }
}
