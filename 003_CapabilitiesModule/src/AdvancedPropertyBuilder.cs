/*
 * Builds the extended builder's output with three overriding steps: a larger qb(43) bit-field
 * register, one property entry and a qb(15) register. These fill the dictionary, secondary and
 * legacy slots of the base build order, so a full build gives six list entries: the three base
 * entries, then these three.
 */
using System.Collections.Generic;

internal class AdvancedPropertyBuilder : ExtendedPropertyBuilder
{
	protected override void AddDictionaryProperties(List<BankEntry> propertyData)
	{
		// Replaces the parent's register rather than extending it, so it repeats the parent's five
		// pairs and adds qb(7) to qb(51); a shared pair must be changed in every copy.
		BitFieldRegister register = new BitFieldRegister(ValueTable.qb(43));
		register.IndexMap.Add(ValueTable.qb(2), (ConfigParameter)ValueTable.qb(35));
		register.IndexMap.Add(ValueTable.qb(5), (ConfigParameter)ValueTable.qb(28));
		register.IndexMap.Add(ValueTable.qb(0), (ConfigParameter)ValueTable.qb(71));
		register.IndexMap.Add(ValueTable.qb(14), (ConfigParameter)ValueTable.qb(26));
		register.IndexMap.Add(ValueTable.qb(10), (ConfigParameter)ValueTable.qb(27));
		register.IndexMap.Add(ValueTable.qb(7), (ConfigParameter)ValueTable.qb(51));
		propertyData.Add(register);
	}

	protected override void AddSecondaryProperties(List<BankEntry> propertyData)
	{
		// Sits in the secondary slot, after the dictionary register and before the legacy
		// register.
		BankEntry item = new PropertyEntry((ConfigParameter)ValueTable.qb(30), ValueTable.qb(84), ValueTable.qb(5));
		propertyData.Add(item);
	}

	protected override void AddLegacyProperties(List<BankEntry> propertyData)
	{
		BitFieldRegister register = new BitFieldRegister(ValueTable.qb(15));
		register.IndexMap.Add(ValueTable.qb(2), (ConfigParameter)ValueTable.qb(53));
		register.IndexMap.Add(ValueTable.qb(5), (ConfigParameter)ValueTable.qb(48));
		register.IndexMap.Add(ValueTable.qb(0), (ConfigParameter)ValueTable.qb(36));
		propertyData.Add(register);
	}
}
