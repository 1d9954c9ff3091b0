/*
 * Inherits both build orders from ConstantProviderE and overrides four capability hooks plus the
 * secondary register. Its late entry reaches eight values, and its secondary register gains a
 * mapping for key 14. The primary, extended and late registers come unchanged from
 * ConstantProviderE. FullCapabilityCatalogPlus derives from this class and replaces only the
 * primary entry.
 */
using System.Collections.Generic;

/// <summary>
/// Capability catalog with the full set of sub capabilities.
/// </summary>
internal class FullCapabilityCatalog : TrimmedCapabilityCatalog
{
    #region Protected Methods

    /// <summary>
    /// Adds the primary capability.
    /// </summary>
    /// <param name="capabilityBytes">capabilityBytes</param>
    protected override void AddPrimaryCapability(List<CapabilityEntry> capabilityBytes)
    {
        // Holds the same values as ConstantProviderE's primary entry, so the result matches the
        // inherited one; FullCapabilityCatalogPlus overrides it again.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(10))
        {
            Capabilities = new List<Capability>()
            {
                (Capability)ValueTable.Get(0),
                (Capability)ValueTable.Get(14),
                (Capability)ValueTable.Get(10),
                (Capability)ValueTable.Get(7),
                (Capability)ValueTable.Get(29),
                (Capability)ValueTable.Get(2),
                (Capability)ValueTable.Get(2),
                (Capability)ValueTable.Get(43)
            }
        });
    }

    /// <summary>
    /// Adds the secondary capability.
    /// </summary>
    /// <param name="capabilityBytes">capabilityBytes</param>
    protected override void AddSecondaryCapability(List<CapabilityEntry> capabilityBytes)
    {
        // Fills the second and fourth slots with indices 48 and 49 where ConstantProviderE had 2;
        // ShortCapabilityCatalog had already set the second slot to 48.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(7))
        {
            Capabilities = new List<Capability>()
            {
                (Capability)ValueTable.Get(84),
                (Capability)ValueTable.Get(48),
                (Capability)ValueTable.Get(11),
                (Capability)ValueTable.Get(49),
                (Capability)ValueTable.Get(47),
                (Capability)ValueTable.Get(44),
                (Capability)ValueTable.Get(50),
                (Capability)ValueTable.Get(52)
            }
        });
    }

    /// <summary>
    /// Adds the extended capability.
    /// </summary>
    /// <param name="capabilityBytes">capabilityBytes</param>
    protected override void AddExtendedCapability(List<CapabilityEntry> capabilityBytes)
    {
        // The sixth value is index 38 instead of the inherited index 2; the other seven match
        // ConstantProviderE.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(29))
        {
            Capabilities = new List<Capability>()
            {
                (Capability)ValueTable.Get(33),
                (Capability)ValueTable.Get(35),
                (Capability)ValueTable.Get(28),
                (Capability)ValueTable.Get(71),
                (Capability)ValueTable.Get(26),
                (Capability)ValueTable.Get(38),
                (Capability)ValueTable.Get(30),
                (Capability)ValueTable.Get(53)
            }
        });
    }

    /// <summary>
    /// Adds the late capability.
    /// </summary>
    /// <param name="capabilityBytes">capabilityBytes</param>
    protected override void AddLateCapability(List<CapabilityEntry> capabilityBytes)
    {
        // Takes TrimmedCapabilityCatalog's seven values and appends index 39, giving eight.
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
                (Capability)ValueTable.Get(32),
                (Capability)ValueTable.Get(39)
            }
        });
    }

    /// <summary>
    /// Adds the secondary property data.
    /// </summary>
    /// <param name="propertyData">propertyData</param>
    protected override void AddSecondaryCapability(List<BankEntry> propertyData)
    {
        // Only the secondary register is overridden; the other registers keep ConstantProviderE's
        // content.
        BitFieldRegister register = new BitFieldRegister(ValueTable.Get(7));
        register.IndexMap.Add(ValueTable.Get(2), (ConfigParameter)ValueTable.Get(10));
        // Adds a mapping from key 14 to parameter 84 between the first and second inherited
        // mappings; the other five match ConstantProviderE's secondary register.
        register.IndexMap.Add(ValueTable.Get(14), (ConfigParameter)ValueTable.Get(84));
        register.IndexMap.Add(ValueTable.Get(10), (ConfigParameter)ValueTable.Get(7));
        register.IndexMap.Add(ValueTable.Get(7), (ConfigParameter)ValueTable.Get(29));
        register.IndexMap.Add(ValueTable.Get(29), (ConfigParameter)ValueTable.Get(4));
        register.IndexMap.Add(ValueTable.Get(4), (ConfigParameter)ValueTable.Get(6));
        propertyData.Add(register);
    }

    #endregion
}
