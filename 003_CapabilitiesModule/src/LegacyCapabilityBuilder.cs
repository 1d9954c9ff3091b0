/*
 * Uses the same virtual create-then-fill pattern as BaseCapabilityBuilder but derives directly
 * from CapabilityProviderBase. It fills one entry under key index 10 with capabilities from
 * indices 101, 105 and 102.
 */
using System.Collections.Generic;

internal class LegacyCapabilityBuilder : CapabilityProviderBase
{
    public List<CapabilityEntry> GetCustomCapabilitiesCapabilityBytes()
    {
        return this.CreateCapabilityBytes();
    }

    protected virtual List<CapabilityEntry> CreateCapabilityBytes()
    {
        var capabilityBytes = new List<CapabilityEntry>();

        this.FillCapabilityBytes(capabilityBytes);

        return capabilityBytes;
    }

    /// <summary>
    /// Because this method is virtual, a subclass can replace these three capabilities without
    /// changing the getter or the list creation.
    /// </summary>
    protected virtual void FillCapabilityBytes(List<CapabilityEntry> capabilityBytes)
    {
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(10))
        {
            Capabilities = new List<Capability>
            {
                (Capability)ValueTable.Get(101),
                (Capability)ValueTable.Get(105),
                (Capability)ValueTable.Get(102)
            }
        });
    }
}
