/*
 * Returns one capability entry under key index 10 that holds the single capability at table index
 * 74, building a new list and entry on every call.
 */
using System.Collections.Generic;

internal class BasicCapabilityBuilder : CapabilityProviderBase
{
    public List<CapabilityEntry> GetCustomCapabilitiesCapabilityBytes()
    {
        return this.CreateBasicCapabilities();
    }

    protected List<CapabilityEntry> CreateBasicCapabilities()
    {
        var capabilityBytes = new List<CapabilityEntry>();

        this.FillBasicCapabilities(capabilityBytes);

        return capabilityBytes;
    }

    /// <summary>
    /// Index 74 is also the last parameter index that PropertyListBuilder uses.
    /// </summary>
    protected void FillBasicCapabilities(List<CapabilityEntry> capabilityBytes)
    {
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(10))
        {
            Capabilities = new List<Capability>
            {
                (Capability)ValueTable.Get(74)
            }
        });
    }
}
