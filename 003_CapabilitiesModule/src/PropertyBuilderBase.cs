/*
 * Assembles the list for GetEntries by running seven virtual steps in a fixed order into one
 * shared list, and subclasses change the result by overriding single steps. In this class only the
 * base and dictionary steps add anything, so the result has four entries: three property entries,
 * then one bit-field register.
 */
using System.Collections.Generic;

internal class PropertyBuilderBase : IEntryProvider
{
	public List<BankEntry> GetEntries()
	{
		return this.BuildEntries();
	}

	protected virtual List<BankEntry> BuildEntries()
	{
		List<BankEntry> list = new List<BankEntry>();
		// Each step's entries appear in the list in this call order, so moving a call moves its
		// entries. Each step adds to the shared list and does not return one.
		this.AddBaseProperties(list);
		this.AddDictionaryProperties(list);
		this.AddExtraProperties(list);
		this.AddOptionalProperties(list);
		this.AddSecondaryProperties(list);
		this.AddLegacyProperties(list);
		this.AddTrailingProperties(list);
		return list;
	}

	protected virtual void AddBaseProperties(List<BankEntry> propertyData)
	{
		BankEntry item = new PropertyEntry((ConfigParameter)ValueTable.qb(15), ValueTable.qb(10), ValueTable.qb(5));
		BankEntry item2 = new PropertyEntry((ConfigParameter)ValueTable.qb(12), ValueTable.qb(4), ValueTable.qb(0));
		BankEntry item3 = new PropertyEntry((ConfigParameter)ValueTable.qb(11), ValueTable.qb(7), ValueTable.qb(0));
		// Entries are added with parameters qb(15), qb(11), qb(12), which is not the construction
		// order, so item3 comes before item2.
		propertyData.Add(item);
		propertyData.Add(item3);
		propertyData.Add(item2);
	}

	protected virtual void AddDictionaryProperties(List<BankEntry> propertyData)
	{
		BitFieldRegister register = new BitFieldRegister(ValueTable.qb(43));
		register.IndexMap.Add(ValueTable.qb(2), (ConfigParameter)ValueTable.qb(35));
		register.IndexMap.Add(ValueTable.qb(5), (ConfigParameter)ValueTable.qb(28));
		register.IndexMap.Add(ValueTable.qb(0), (ConfigParameter)ValueTable.qb(71));
		register.IndexMap.Add(ValueTable.qb(14), (ConfigParameter)ValueTable.qb(26));
		propertyData.Add(register);
	}

	/// <summary>
	/// The empty steps are hooks, and a step left without an override adds nothing to the list.
	/// </summary>
	protected virtual void AddExtraProperties(List<BankEntry> propertyData)
	{
	}

	protected virtual void AddOptionalProperties(List<BankEntry> propertyData)
	{
	}

	protected virtual void AddSecondaryProperties(List<BankEntry> propertyData)
	{
	}

	protected virtual void AddLegacyProperties(List<BankEntry> propertyData)
	{
	}

	protected virtual void AddTrailingProperties(List<BankEntry> propertyData)
	{
	}
}
