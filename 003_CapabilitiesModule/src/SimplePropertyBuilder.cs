/*
 * Returns a new list with one PropertyEntry for parameter index 90, passing index 10 and index 0
 * as its other two arguments. Nothing is cached, so each call builds a new entry.
 */
using System.Collections.Generic;

internal class SimplePropertyBuilder : IEntryProvider
{
    public List<BankEntry> GetEntries()
    {
        return this.CreateSimpleProperties();
    }

    protected List<BankEntry> CreateSimpleProperties()
    {
        var propertyData = new List<BankEntry>();

        this.FillSimpleProperties(propertyData);

        return propertyData;
    }

    protected void FillSimpleProperties(List<BankEntry> propertyData)
    {
        BankEntry entry = new PropertyEntry((ConfigParameter)ValueTable.Get(90), ValueTable.Get(10), ValueTable.Get(0));
        propertyData.Add(entry);
    }
}
