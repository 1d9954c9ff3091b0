/*
 * Declares the contract for types that supply a list of bank entries.
 */
using System.Collections.Generic;

internal interface IEntryProvider
{
    List<BankEntry> GetEntries();
}
