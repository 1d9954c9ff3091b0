/*
 * Adds the trailing step's six property entries and a four-pair legacy register to the advanced
 * builder's output, giving twelve list entries. The trailing entries come last because that step
 * runs last in BuildEntries.
 */
using System.Collections.Generic;

internal class TrailingPropertyBuilder : AdvancedPropertyBuilder
{
	protected override void AddLegacyProperties(List<BankEntry> propertyData)
	{
		BitFieldRegister register = new BitFieldRegister(ValueTable.qb(15));
		// Repeats the advanced builder's three legacy pairs and adds qb(14) to qb(37).
		register.IndexMap.Add(ValueTable.qb(2), (ConfigParameter)ValueTable.qb(53));
		register.IndexMap.Add(ValueTable.qb(5), (ConfigParameter)ValueTable.qb(48));
		register.IndexMap.Add(ValueTable.qb(0), (ConfigParameter)ValueTable.qb(36));
		register.IndexMap.Add(ValueTable.qb(14), (ConfigParameter)ValueTable.qb(37));
		propertyData.Add(register);
	}

	protected override void AddTrailingProperties(List<BankEntry> propertyData)
	{
		BankEntry item = new PropertyEntry((ConfigParameter)ValueTable.qb(47), ValueTable.qb(11), ValueTable.qb(5));
		BankEntry item2 = new PropertyEntry((ConfigParameter)ValueTable.qb(52), ValueTable.qb(44), ValueTable.qb(5));
		BankEntry item3 = new PropertyEntry((ConfigParameter)ValueTable.qb(50), ValueTable.qb(47), ValueTable.qb(5));
		BankEntry item4 = new PropertyEntry((ConfigParameter)ValueTable.qb(33), ValueTable.qb(52), ValueTable.qb(5));
		BankEntry item5 = new PropertyEntry((ConfigParameter)ValueTable.qb(44), ValueTable.qb(12), ValueTable.qb(5));
		BankEntry item6 = new PropertyEntry((ConfigParameter)ValueTable.qb(85), ValueTable.qb(50), ValueTable.qb(5));
		// The add order differs from the construction order, so the list gets parameters qb(47),
		// qb(44), qb(50), qb(52), qb(85), qb(33); only these Add lines set the output order.
		propertyData.Add(item);
		propertyData.Add(item5);
		propertyData.Add(item3);
		propertyData.Add(item2);
		propertyData.Add(item6);
		propertyData.Add(item4);
	}
}
