/*
 * Changes only the late capability entry of ShortCapabilityCatalog; everything else, registers
 * included, is inherited.
 */
using System.Collections.Generic;

/// <summary>
/// Capability catalog with a trimmed late capability.
/// </summary>
internal class TrimmedCapabilityCatalog : ShortCapabilityCatalog
{
    #region Protected Methods

    /// <summary>
    /// Adds the late capability.
    /// </summary>
    /// <param name="capabilityBytes">capabilityBytes</param>
    protected override void AddLateCapability(List<CapabilityEntry> capabilityBytes)
    {
        // Takes ShortCapabilityCatalog's six values and appends index 32, seven in total.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(4))
        {
            Capabilities = new List<Capability>()
            {
                (Capability)ValueTable.Get(98),
                (Capability)ValueTable.Get(51),
                (Capability)ValueTable.Get(27),
                (Capability)ValueTable.Get(36),
                (Capability)ValueTable.Get(37),
                (Capability)ValueTable.Get(34),
                (Capability)ValueTable.Get(32)
            }
        });
    }

    #endregion
}
