/*
 * Builds the core builder's output with a six-pair qb(85) register in place of the two-pair one
 * and with one extra property entry in the optional slot, which gives fourteen list entries in a
 * full build.
 */
using System.Collections.Generic;

internal class SpecialPropertyBuilder : CorePropertyBuilder
{
	protected override void AddExtraProperties(List<BankEntry> propertyData)
	{
		// Its first two pairs match the core builder's private register, because this override
		// replaces that step and cannot call it.
		AddSpecialRegister(propertyData);
	}

	protected override void AddOptionalProperties(List<BankEntry> propertyData)
	{
		// The optional slot is empty in every parent class, so this is the only entry there.
		BankEntry item = new PropertyEntry((ConfigParameter)ValueTable.qb(42), ValueTable.qb(33), ValueTable.qb(5));
		propertyData.Add(item);
	}

	private void AddSpecialRegister(List<BankEntry> propertyData)
	{
		BitFieldRegister register = new BitFieldRegister(ValueTable.qb(85));
		register.IndexMap.Add(ValueTable.qb(2), (ConfigParameter)ValueTable.qb(49));
		register.IndexMap.Add(ValueTable.qb(5), (ConfigParameter)ValueTable.qb(54));
		register.IndexMap.Add(ValueTable.qb(0), (ConfigParameter)ValueTable.qb(55));
		register.IndexMap.Add(ValueTable.qb(14), (ConfigParameter)ValueTable.qb(70));
		register.IndexMap.Add(ValueTable.qb(10), (ConfigParameter)ValueTable.qb(31));
		register.IndexMap.Add(ValueTable.qb(7), (ConfigParameter)ValueTable.qb(41));
		propertyData.Add(register);
	}
}
