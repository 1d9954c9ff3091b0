/*
 * Fills three slots of the build order with its own registers: the dictionary slot with an
 * eight-pair qb(43) register, the extra slot with a two-pair qb(85) register and the legacy slot
 * with a six-pair qb(15) register. The secondary and trailing entries still come from the parent
 * classes, so a full build here gives thirteen list entries.
 */
using System.Collections.Generic;

internal class CorePropertyBuilder : ConfigPropertyBuilder
{
	protected override void AddDictionaryProperties(List<BankEntry> propertyData)
	{
		// AddCoreProperties is protected and not virtual, so subclasses can call it but cannot
		// override it; SpecialPropertyBuilder inherits this override unchanged.
		AddCoreProperties(propertyData);
	}

	protected override void AddExtraProperties(List<BankEntry> propertyData)
	{
		AddCoreRegister(propertyData);
	}

	protected override void AddLegacyProperties(List<BankEntry> propertyData)
	{
		// Extends the trailing builder's four-pair legacy register with qb(10) and qb(7) pairs.
		BitFieldRegister register = new BitFieldRegister(ValueTable.qb(15));
		register.IndexMap.Add(ValueTable.qb(2), (ConfigParameter)ValueTable.qb(53));
		register.IndexMap.Add(ValueTable.qb(5), (ConfigParameter)ValueTable.qb(48));
		register.IndexMap.Add(ValueTable.qb(0), (ConfigParameter)ValueTable.qb(36));
		register.IndexMap.Add(ValueTable.qb(14), (ConfigParameter)ValueTable.qb(37));
		register.IndexMap.Add(ValueTable.qb(10), (ConfigParameter)ValueTable.qb(39));
		register.IndexMap.Add(ValueTable.qb(7), (ConfigParameter)ValueTable.qb(38));
		propertyData.Add(register);
	}

	protected void AddCoreProperties(List<BankEntry> propertyData)
	{
		BitFieldRegister register = new BitFieldRegister(ValueTable.qb(43));
		register.IndexMap.Add(ValueTable.qb(2), (ConfigParameter)ValueTable.qb(35));
		register.IndexMap.Add(ValueTable.qb(5), (ConfigParameter)ValueTable.qb(28));
		register.IndexMap.Add(ValueTable.qb(0), (ConfigParameter)ValueTable.qb(71));
		register.IndexMap.Add(ValueTable.qb(14), (ConfigParameter)ValueTable.qb(26));
		register.IndexMap.Add(ValueTable.qb(10), (ConfigParameter)ValueTable.qb(27));
		register.IndexMap.Add(ValueTable.qb(7), (ConfigParameter)ValueTable.qb(51));
		register.IndexMap.Add(ValueTable.qb(29), (ConfigParameter)ValueTable.qb(34));
		// qb(4) to qb(32) is the only pair this register adds to the config builder's seven.
		register.IndexMap.Add(ValueTable.qb(4), (ConfigParameter)ValueTable.qb(32));
		propertyData.Add(register);
	}

	private void AddCoreRegister(List<BankEntry> propertyData)
	{
		// This method is private, so a subclass that overrides AddExtraProperties cannot call it
		// and has to rebuild the qb(85) register itself.
		BitFieldRegister register = new BitFieldRegister(ValueTable.qb(85));
		register.IndexMap.Add(ValueTable.qb(2), (ConfigParameter)ValueTable.qb(49));
		register.IndexMap.Add(ValueTable.qb(5), (ConfigParameter)ValueTable.qb(54));
		propertyData.Add(register);
	}
}
