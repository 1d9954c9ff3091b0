/*
 * Returns a new list of two PropertyEntry items for parameter indices 91 and 92, and both take
 * index 5 as their third argument.
 */
using System.Collections.Generic;

internal class AuxPropertyBuilder : IEntryProvider
{
    public List<BankEntry> GetEntries()
    {
        var propertyData = new List<BankEntry>();

        this.FillAuxProperties(propertyData);

        return propertyData;
    }

    /// <summary>
    /// Indices 91 and 92 are the same table indices that SequenceCapabilityBuilder casts to
    /// Capability in its first entry.
    /// </summary>
    protected void FillAuxProperties(List<BankEntry> propertyData)
    {
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(91), ValueTable.Get(10), ValueTable.Get(5)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(92), ValueTable.Get(7), ValueTable.Get(5)));
    }
}
