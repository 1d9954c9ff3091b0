/*
 * Builds two fixed lists from ValueTable lookups: capability entries, each a header value with an
 * ordered list of Capability values, and bit field registers that map index values to
 * ConfigParameter values. The public getters only delegate to the virtual build methods. Those
 * methods call overloaded Add hooks in a set order, so a subclass can change the content by
 * overriding one hook or the whole build order. The overload chosen follows the list's element
 * type. Every call builds new lists, and nothing is cached between calls.
 */
using System.Collections.Generic;

/// <summary>
/// Base catalog of capabilities and their bit field mappings.
/// </summary>
internal class BaseCapabilityCatalog : CapabilityProviderBase, IEntryProvider
{
    #region Public Methods

    /// <summary>
    /// Gets the capabilities.
    /// </summary>
    /// <returns>The capability entries</returns>
    public List<CapabilityEntry> GetCapabilities()
    {
        // Goes through the virtual builder, so the most derived override decides the content, and
        // a new list comes back on each call.
        return this.BuildCapabilityBytes();
    }

    /// <summary>
    /// Gets the property entries.
    /// </summary>
    /// <returns>The property entries</returns>
    public List<BankEntry> GetEntries()
    {
        // Delegates the same way for register data; callers get whatever list the most derived
        // BuildPropertyData returns.
        return this.BuildPropertyData();
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Builds the capability list.
    /// </summary>
    /// <returns>The capability entries</returns>
    protected virtual List<CapabilityEntry> BuildCapabilityBytes()
    {
        // Entries are appended in call order, so this list ends up with five entries: primary,
        // secondary, single, extended and late.
        List<CapabilityEntry> capabilityBytes = new List<CapabilityEntry>();
        this.AddPrimaryCapability(capabilityBytes);
        this.AddSecondaryCapability(capabilityBytes);
        // Only the capability list gets a single entry; no register overload exists for this
        // group.
        this.AddSingleCapability(capabilityBytes);
        this.AddExtendedCapability(capabilityBytes);
        this.AddLateCapability(capabilityBytes);
        return capabilityBytes;
    }

    /// <summary>
    /// Builds the property data list.
    /// </summary>
    /// <returns>The property entries</returns>
    protected virtual List<BankEntry> BuildPropertyData()
    {
        // Builds three registers from the same ValueTable indices (10, 29, 84) as the primary,
        // secondary and extended capability headers; the single and late groups get no register in
        // this class.
        List<BankEntry> propertyData = new List<BankEntry>();
        // Because the argument is a List<BankEntry>, these calls resolve to the register
        // overloads, not the capability ones.
        this.AddPrimaryCapability(propertyData);
        this.AddSecondaryCapability(propertyData);
        this.AddExtendedCapability(propertyData);
        return propertyData;
    }

    /// <summary>
    /// Adds the primary capability.
    /// </summary>
    /// <param name="capabilityBytes">capabilityBytes</param>
    protected virtual void AddPrimaryCapability(List<CapabilityEntry> capabilityBytes)
    {
        // The header comes from ValueTable index 10, the same index the primary register uses; the
        // eight values stay in the order written.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(10))
        {
            Capabilities = new List<Capability>()
            {
                (Capability)ValueTable.Get(5),
                (Capability)ValueTable.Get(14),
                (Capability)ValueTable.Get(10),
                (Capability)ValueTable.Get(7),
                (Capability)ValueTable.Get(29),
                (Capability)ValueTable.Get(4),
                (Capability)ValueTable.Get(6),
                (Capability)ValueTable.Get(43)
            }
        });
    }

    /// <summary>
    /// Adds the primary property data.
    /// </summary>
    /// <param name="propertyData">propertyData</param>
    protected virtual void AddPrimaryCapability(List<BankEntry> propertyData)
    {
        // One register keyed on the primary header index, holding a single mapping from index 14
        // to parameter 14.
        BitFieldRegister register = new BitFieldRegister(ValueTable.Get(10));
        register.IndexMap.Add(ValueTable.Get(14), (ConfigParameter)ValueTable.Get(14));
        propertyData.Add(register);
    }

    /// <summary>
    /// Adds the secondary property data.
    /// </summary>
    /// <param name="propertyData">propertyData</param>
    protected virtual void AddSecondaryCapability(List<BankEntry> propertyData)
    {
        // Five mappings that form a chain: each parameter index except the last reappears as the
        // next key, so key 2 maps to parameter 10, key 10 to parameter 7, and so on through 29 and
        // 4 to 6.
        BitFieldRegister register = new BitFieldRegister(ValueTable.Get(29));
        register.IndexMap.Add(ValueTable.Get(2), (ConfigParameter)ValueTable.Get(10));
        register.IndexMap.Add(ValueTable.Get(10), (ConfigParameter)ValueTable.Get(7));
        register.IndexMap.Add(ValueTable.Get(7), (ConfigParameter)ValueTable.Get(29));
        register.IndexMap.Add(ValueTable.Get(29), (ConfigParameter)ValueTable.Get(4));
        register.IndexMap.Add(ValueTable.Get(4), (ConfigParameter)ValueTable.Get(6));
        propertyData.Add(register);
    }

    /// <summary>
    /// Adds the extended property data.
    /// </summary>
    /// <param name="propertyData">propertyData</param>
    protected virtual void AddExtendedCapability(List<BankEntry> propertyData)
    {
        // Header index 84 matches the extended capability entry; the register holds two mappings.
        BitFieldRegister register = new BitFieldRegister(ValueTable.Get(84));
        register.IndexMap.Add(ValueTable.Get(14), (ConfigParameter)ValueTable.Get(5));
        register.IndexMap.Add(ValueTable.Get(29), (ConfigParameter)ValueTable.Get(0));
        propertyData.Add(register);
    }

    /// <summary>
    /// Adds the secondary capability.
    /// </summary>
    /// <param name="capabilityBytes">capabilityBytes</param>
    protected virtual void AddSecondaryCapability(List<CapabilityEntry> capabilityBytes)
    {
        // Header index 29 is also the key of the secondary register built above.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(29))
        {
            Capabilities = new List<Capability>()
            {
                (Capability)ValueTable.Get(84),
                (Capability)ValueTable.Get(15),
                (Capability)ValueTable.Get(11),
                (Capability)ValueTable.Get(12),
                (Capability)ValueTable.Get(47),
                (Capability)ValueTable.Get(44),
                (Capability)ValueTable.Get(50),
                (Capability)ValueTable.Get(52)
            }
        });
    }

    /// <summary>
    /// Adds the capability with a single sub capability.
    /// </summary>
    /// <param name="capabilityBytes">capabilityBytes</param>
    protected virtual void AddSingleCapability(List<CapabilityEntry> capabilityBytes)
    {
        // This entry holds one value only.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(6))
        {
            Capabilities = new List<Capability>()
            {
                (Capability)ValueTable.Get(85)
            }
        });
    }

    /// <summary>
    /// Adds the extended capability.
    /// </summary>
    /// <param name="capabilityBytes">capabilityBytes</param>
    protected virtual void AddExtendedCapability(List<CapabilityEntry> capabilityBytes)
    {
        // Eight values under header index 84, the same index as the extended register.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(84))
        {
            Capabilities = new List<Capability>()
            {
                (Capability)ValueTable.Get(33),
                (Capability)ValueTable.Get(35),
                (Capability)ValueTable.Get(28),
                (Capability)ValueTable.Get(71),
                (Capability)ValueTable.Get(26),
                (Capability)ValueTable.Get(27),
                (Capability)ValueTable.Get(30),
                (Capability)ValueTable.Get(53)
            }
        });
    }

    /// <summary>
    /// Adds the late capability.
    /// </summary>
    /// <param name="capabilityBytes">capabilityBytes</param>
    protected virtual void AddLateCapability(List<CapabilityEntry> capabilityBytes)
    {
        // Two values under header index 11; no register is built for this group in this class.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(11))
        {
            Capabilities = new List<Capability>()
            {
                (Capability)ValueTable.Get(2),
                (Capability)ValueTable.Get(51)
            }
        });
    }

    #endregion
}
