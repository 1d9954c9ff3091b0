/*
 * Builds a new list with two capability entries, key index 10 and then key index 7, in the order
 * the two fill calls run. Capability indices 90 to 93 are the same table indices that
 * SimplePropertyBuilder, AuxPropertyBuilder and DefaultPropertyBuilder cast to ConfigParameter.
 */
using System.Collections.Generic;

internal class SequenceCapabilityBuilder : CapabilityProviderBase
{
    public List<CapabilityEntry> GetCustomCapabilitiesCapabilityBytes()
    {
        return this.CreateSequenceCapabilities();
    }

    protected List<CapabilityEntry> CreateSequenceCapabilities()
    {
        var capabilityBytes = new List<CapabilityEntry>();

        this.FillSequenceCapabilities(capabilityBytes);
        this.FillSequenceSecondaryCapabilities(capabilityBytes);
        return capabilityBytes;
    }

    protected void FillSequenceCapabilities(List<CapabilityEntry> capabilityBytes)
    {
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(10))
        {
            Capabilities = new List<Capability>
            {
                (Capability)ValueTable.Get(90),
                (Capability)ValueTable.Get(91),
                (Capability)ValueTable.Get(92)
            }
        });
    }

    /// <summary>
    /// Holds only the index-93 capability under key 7.
    /// </summary>
    protected void FillSequenceSecondaryCapabilities(List<CapabilityEntry> capabilityBytes)
    {
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(7))
        {
            Capabilities = new List<Capability>
            {
                (Capability)ValueTable.Get(93)
            }
        });
    }
}
