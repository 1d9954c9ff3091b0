/*
 * Builds a fresh list of fifteen PropertyEntry items each time GetEntries runs. GetEntries creates
 * the list and hands it to FillAccessProperties, which only appends to it. In every entry, the
 * first ValueTable value is cast to ConfigParameter and the other two are passed through as they
 * are. List order follows the Add calls, and callers get a new list on each call, so changing the
 * returned list does not affect later calls.
 */
using System.Collections.Generic;

internal class AccessPropertyBuilder : IEntryProvider
{
    public List<BankEntry> GetEntries()
    {
        var propertyData = new List<BankEntry>();

        this.FillAccessProperties(propertyData);

        return propertyData;
    }

    /// <summary>
    /// Only the first entry takes index 5 as its third argument; the other fourteen take index 0.
    /// The first nine entries use the same second and third indices, in the same order, as
    /// ExtendedPropertyListBuilder's nine entries, but each file keeps its own copy, so a change to
    /// one does not reach the other.
    /// </summary>
    protected void FillAccessProperties(List<BankEntry> propertyData)
    {
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(95), ValueTable.Get(10), ValueTable.Get(5)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(19), ValueTable.Get(7), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(97), ValueTable.Get(4), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(96), ValueTable.Get(43), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(99), ValueTable.Get(15), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(101), ValueTable.Get(12), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(105), ValueTable.Get(44), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(102), ValueTable.Get(52), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(103), ValueTable.Get(33), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(146), ValueTable.Get(28), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(145), ValueTable.Get(26), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(148), ValueTable.Get(51), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(147), ValueTable.Get(53), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(150), ValueTable.Get(36), ValueTable.Get(0)));
        propertyData.Add(new PropertyEntry((ConfigParameter)ValueTable.Get(149), ValueTable.Get(34), ValueTable.Get(0)));
    }
}
