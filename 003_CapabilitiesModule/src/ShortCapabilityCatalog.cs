/*
 * Changes two capability hooks of ConstantProviderE: the secondary entry gets index 48 in its
 * second slot, and the late entry grows from three to six values. Register data and both build
 * orders are inherited unchanged.
 */
using System.Collections.Generic;

/// <summary>
/// Capability catalog with a shortened late capability.
/// </summary>
internal class ShortCapabilityCatalog : ConstantProviderE
{
    #region Protected Methods

    /// <summary>
    /// Adds the secondary capability.
    /// </summary>
    /// <param name="capabilityBytes">capabilityBytes</param>
    protected override void AddSecondaryCapability(List<CapabilityEntry> capabilityBytes)
    {
        // Only the second slot differs from ConstantProviderE (48 instead of 2); the fourth slot
        // stays index 2.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(7))
        {
            Capabilities = new List<Capability>()
            {
                (Capability)ValueTable.Get(84),
                (Capability)ValueTable.Get(48),
                (Capability)ValueTable.Get(11),
                (Capability)ValueTable.Get(2),
                (Capability)ValueTable.Get(47),
                (Capability)ValueTable.Get(44),
                (Capability)ValueTable.Get(50),
                (Capability)ValueTable.Get(52)
            }
        });
    }

    /// <summary>
    /// Adds the late capability.
    /// </summary>
    /// <param name="capabilityBytes">capabilityBytes</param>
    protected override void AddLateCapability(List<CapabilityEntry> capabilityBytes)
    {
        // The first three values are ConstantProviderE's late prefix, followed by 36, 37 and 34.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(4))
        {
            Capabilities = new List<Capability>()
            {
                (Capability)ValueTable.Get(98),
                (Capability)ValueTable.Get(51),
                (Capability)ValueTable.Get(27),
                (Capability)ValueTable.Get(36),
                (Capability)ValueTable.Get(37),
                (Capability)ValueTable.Get(34)
            }
        });
    }

    #endregion
}
