/*
 * Returns a new list with one PropertyEntry for parameter index 93, passing index 10 as both its
 * second and third arguments.
 */
using System.Collections.Generic;

internal class DefaultPropertyBuilder : IEntryProvider
{
    public List<BankEntry> GetEntries()
    {
        var propertyData = new List<BankEntry>();

        this.FillDefaultProperties(propertyData);

        return propertyData;
    }

    protected void FillDefaultProperties(List<BankEntry> propertyData)
    {
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(93), ValueTable.Get(10), ValueTable.Get(10)));
    }
}
