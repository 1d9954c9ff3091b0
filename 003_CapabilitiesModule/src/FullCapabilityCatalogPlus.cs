using System.Collections.Generic;

/// <summary>
/// Full capability catalog with an additional primary sub capability.
/// </summary>
internal class FullCapabilityCatalogPlus : FullCapabilityCatalog
{
    #region Protected Methods

    /// <summary>
    /// Adds the primary capability.
    /// </summary>
    /// <param name="capabilityBytes">capabilityBytes</param>
    protected override void AddPrimaryCapability(List<CapabilityEntry> capabilityBytes)
    {
        // Differs from FullCapabilityCatalog's primary entry only in the sixth item, Get(54).
        // Every other step is inherited.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(10))
        {
            Capabilities = new List<Capability>()
            {
                (Capability)ValueTable.Get(0),
                (Capability)ValueTable.Get(14),
                (Capability)ValueTable.Get(10),
                (Capability)ValueTable.Get(7),
                (Capability)ValueTable.Get(29),
                (Capability)ValueTable.Get(54),
                (Capability)ValueTable.Get(2),
                (Capability)ValueTable.Get(43)
            }
        });
    }

    #endregion
}
