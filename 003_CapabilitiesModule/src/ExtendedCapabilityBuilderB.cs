/*
 * Overrides the fill step at the end of the Base, Intermediate and A chain, so the inherited
 * getter returns one entry under key index 10.
 */
using System.Collections.Generic;

internal class ExtendedCapabilityBuilderB : ExtendedCapabilityBuilderA
{
    protected override void FillCapabilityBytes(List<CapabilityEntry> capabilityBytes)
    {
        // The list keeps all four index-2 items, so the entry holds five capabilities.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(10))
        {
            Capabilities = new List<Capability>
            {
                (Capability)ValueTable.Get(2),
                (Capability)ValueTable.Get(2),
                (Capability)ValueTable.Get(2),
                (Capability)ValueTable.Get(2),
                (Capability)ValueTable.Get(103)
            }
        });
    }
}
