/*
 * Holds two lookup tables keyed by CapabilityKey: one maps to lists of CapabilityEntry values, the
 * other to a single Capability.
 */
using System.Collections.Generic;

class CapabilityRegistry
{
	/// <summary>
	/// Setters replace a whole table; both start empty rather than null.
	/// </summary>
	internal Dictionary<CapabilityKey, List<CapabilityEntry>> SubCapabilityGroups { get => advancedChecksCapabilities; set => advancedChecksCapabilities = value; }
	internal Dictionary<CapabilityKey, Capability> CapabilityLookup { get => advancedCapabilities; set => advancedCapabilities = value; }

	private Dictionary<CapabilityKey, List<CapabilityEntry>> advancedChecksCapabilities = new Dictionary<CapabilityKey, List<CapabilityEntry>>();
	private Dictionary<CapabilityKey, Capability> advancedCapabilities = new Dictionary<CapabilityKey, Capability>();
}
