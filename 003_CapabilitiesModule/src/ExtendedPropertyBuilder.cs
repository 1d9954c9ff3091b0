/*
 * Overrides only the dictionary slot, so its build gives the three base entries followed by one
 * register.
 */
using System.Collections.Generic;

internal class ExtendedPropertyBuilder : PropertyBuilderBase
{
	protected override void AddDictionaryProperties(List<BankEntry> propertyData)
	{
		// Copies the base register's four pairs and adds qb(10) to qb(27); later subclasses copy
		// this list again instead of calling this method.
		BitFieldRegister register = new BitFieldRegister(ValueTable.qb(43));
		register.IndexMap.Add(ValueTable.qb(2), (ConfigParameter)ValueTable.qb(35));
		register.IndexMap.Add(ValueTable.qb(5), (ConfigParameter)ValueTable.qb(28));
		register.IndexMap.Add(ValueTable.qb(0), (ConfigParameter)ValueTable.qb(71));
		register.IndexMap.Add(ValueTable.qb(14), (ConfigParameter)ValueTable.qb(26));
		register.IndexMap.Add(ValueTable.qb(10), (ConfigParameter)ValueTable.qb(27));
		propertyData.Add(register);
	}
}
