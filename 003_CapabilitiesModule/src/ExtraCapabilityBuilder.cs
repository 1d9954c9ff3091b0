/*
 * Builds a new list with one capability entry under key index 10 that holds capabilities from
 * table indices 95, 19 and 97, in that order.
 */
using System.Collections.Generic;

internal class ExtraCapabilityBuilder : CapabilityProviderBase
{
    public List<CapabilityEntry> GetCustomCapabilitiesCapabilityBytes()
    {
        return this.CreateExtraCapabilities();
    }

    protected List<CapabilityEntry> CreateExtraCapabilities()
    {
        var capabilityBytes = new List<CapabilityEntry>();

        this.FillExtraCapabilities(capabilityBytes);

        return capabilityBytes;
    }

    /// <summary>
    /// AccessPropertyBuilder casts these same table indices to ConfigParameter for its first three
    /// entries; here they are cast to Capability instead.
    /// </summary>
    protected void FillExtraCapabilities(List<CapabilityEntry> capabilityBytes)
    {
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(10))
        {
            Capabilities = new List<Capability>
            {
                (Capability)ValueTable.Get(95),
                (Capability)ValueTable.Get(19),
                (Capability)ValueTable.Get(97)
            }
        });
    }
}
