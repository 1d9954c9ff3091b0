/*
 * Returns a new list whose content comes from the virtual FillLegacyCapabilities. By default the
 * list holds one entry under key index 10 with the single capability at index 96.
 */
using System.Collections.Generic;

internal class LegacyCapabilityBuilderBase : CapabilityProviderBase
{
    public List<CapabilityEntry> GetCustomCapabilitiesCapabilityBytes()
    {
        return this.CreateLegacyCapabilities();
    }

    protected List<CapabilityEntry> CreateLegacyCapabilities()
    {
        var capabilityBytes = new List<CapabilityEntry>();

        this.FillLegacyCapabilities(capabilityBytes);

        return capabilityBytes;
    }

    /// <summary>
    /// LegacyCapabilityBuilderExtension overrides this method and adds its own entry without
    /// calling this one.
    /// </summary>
    protected virtual void FillLegacyCapabilities(List<CapabilityEntry> capabilityBytes)
    {
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(10))
        {
            Capabilities = new List<Capability>
            {
                (Capability)ValueTable.Get(96)
            }
        });
    }
}
