/*
 * Returns a fresh list of nine PropertyEntry items for parameter indices 151 through 159, in that
 * order. Only the first entry takes index 5 as its third argument; the rest take index 0.
 */
using System.Collections.Generic;

internal class ExtendedPropertyListBuilder : IEntryProvider
{
    public List<BankEntry> GetEntries()
    {
        var propertyData = new List<BankEntry>();

        this.FillExtendedProperties(propertyData);

        return propertyData;
    }

    /// <summary>
    /// The second and third arguments repeat, entry for entry, those of AccessPropertyBuilder's
    /// first nine entries. Because the two files hold separate copies, editing this pairing here
    /// does not change it there.
    /// </summary>
    protected void FillExtendedProperties(List<BankEntry> propertyData)
    {
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(151), ValueTable.Get(10), ValueTable.Get(5)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(152), ValueTable.Get(7), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(153), ValueTable.Get(4), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(154), ValueTable.Get(43), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(155), ValueTable.Get(15), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(156), ValueTable.Get(12), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(157), ValueTable.Get(44), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(158), ValueTable.Get(52), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(159), ValueTable.Get(33), ValueTable.Get(0)));
    }
}
