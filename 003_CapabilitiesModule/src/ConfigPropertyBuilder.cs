/*
 * Changes only the dictionary slot of the trailing builder's output, so its legacy, secondary and
 * trailing entries still come from the parent classes.
 */
using System.Collections.Generic;

internal class ConfigPropertyBuilder : TrailingPropertyBuilder
{
	protected override void AddDictionaryProperties(List<BankEntry> propertyData)
	{
		// Restates the advanced builder's six pairs and adds qb(29) to qb(34), because this
		// override does not call the base method.
		BitFieldRegister register = new BitFieldRegister(ValueTable.qb(43));
		register.IndexMap.Add(ValueTable.qb(2), (ConfigParameter)ValueTable.qb(35));
		register.IndexMap.Add(ValueTable.qb(5), (ConfigParameter)ValueTable.qb(28));
		register.IndexMap.Add(ValueTable.qb(0), (ConfigParameter)ValueTable.qb(71));
		register.IndexMap.Add(ValueTable.qb(14), (ConfigParameter)ValueTable.qb(26));
		register.IndexMap.Add(ValueTable.qb(10), (ConfigParameter)ValueTable.qb(27));
		register.IndexMap.Add(ValueTable.qb(7), (ConfigParameter)ValueTable.qb(51));
		register.IndexMap.Add(ValueTable.qb(29), (ConfigParameter)ValueTable.qb(34));
		propertyData.Add(register);
	}
}
