/*
 * Creates a new list of eighteen PropertyEntry items on each GetEntries call, going through
 * CreatePropertyList and then FillPropertyList. Neither method is virtual, and list position
 * follows the Add sequence.
 */
using System.Collections.Generic;

internal class PropertyListBuilder : IEntryProvider
{
    public List<BankEntry> GetEntries()
    {
        return this.CreatePropertyList();
    }

    protected List<BankEntry> CreatePropertyList()
    {
        var propertyData = new List<BankEntry>();

        this.FillPropertyList(propertyData);

        return propertyData;
    }

    /// <summary>
    /// Four entries take index 5 as their third argument: those for parameter indices 67, 46, 100
    /// and 57; the rest take index 0. Parameter indices 67, 16, 17, 46, 100 and 23 are the table
    /// indices in SecurityCapabilityBuilder's primary entry, and 59, 58, 61, 65, 68 and 62 appear
    /// in its secondary and tertiary entries.
    /// </summary>
    protected void FillPropertyList(List<BankEntry> propertyData)
    {
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(67), ValueTable.Get(10), ValueTable.Get(5)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(16), ValueTable.Get(7), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(17), ValueTable.Get(4), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(46), ValueTable.Get(43), ValueTable.Get(5)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(100), ValueTable.Get(84), ValueTable.Get(5)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(23), ValueTable.Get(15), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(56), ValueTable.Get(12), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(57), ValueTable.Get(44), ValueTable.Get(5)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(72), ValueTable.Get(50), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(59), ValueTable.Get(85), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(58), ValueTable.Get(35), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(60), ValueTable.Get(71), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(61), ValueTable.Get(27), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(65), ValueTable.Get(30), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(68), ValueTable.Get(48), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(62), ValueTable.Get(37), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(22), ValueTable.Get(32), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(74), ValueTable.Get(38), ValueTable.Get(0)));
    }
}
