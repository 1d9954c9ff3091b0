/*
 * Builds a new list of two capability entries on each GetCapabilities call, with the qb(29) entry
 * first and the qb(4) entry second; each entry carries its own list of Capability values.
 */
using System.Collections.Generic;

internal class CapabilityProvider : CapabilityProviderBase
{
	public List<CapabilityEntry> GetCapabilities()
	{
		return BuildCapabilities();
	}

	protected List<CapabilityEntry> BuildCapabilities()
	{
		List<CapabilityEntry> list = new List<CapabilityEntry>();
		// These two calls set the list order, so swapping them swaps the positions of the two
		// entries.
		FillCapabilities(list);
		AddBaseCapabilities(list);
		return list;
	}

	protected void FillCapabilities(List<CapabilityEntry> capabilityBytes)
	{
		CapabilityEntry item = new CapabilityEntry(ValueTable.qb(29))
		{
			Capabilities = new List<Capability>
			{
				(Capability)ValueTable.qb(55),
				(Capability)ValueTable.qb(70),
				(Capability)ValueTable.qb(31),
				(Capability)ValueTable.qb(41),
				(Capability)ValueTable.qb(42)
			}
		};
		capabilityBytes.Add(item);
	}

	protected void AddBaseCapabilities(List<CapabilityEntry> capabilityBytes)
	{
		CapabilityEntry item = new CapabilityEntry(ValueTable.qb(4))
		{
			Capabilities = new List<Capability>
			{
				(Capability)ValueTable.qb(5),
				(Capability)ValueTable.qb(2),
				(Capability)ValueTable.qb(2),
				(Capability)ValueTable.qb(2),
				(Capability)ValueTable.qb(2),
				(Capability)ValueTable.qb(4)
			}
		};
		capabilityBytes.Add(item);
	}
}
