/*
 * Replaces the base fill step, so the inherited getter returns one entry under key index 10 with
 * capabilities 96 and then 99.
 */
using System.Collections.Generic;

internal class LegacyCapabilityBuilderExtension : LegacyCapabilityBuilderBase
{
    protected override void FillLegacyCapabilities(List<CapabilityEntry> capabilityBytes)
    {
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(10))
        {
            Capabilities = new List<Capability>
            {
                (Capability)ValueTable.Get(96),
                (Capability)ValueTable.Get(99)
            }
        });
    }
}
