/*
 * Reworks the base catalog so that the capability list drops the single entry and keeps four
 * entries: primary, secondary, extended and late. The register list gains a fourth register for
 * the late group. Each group's capability header and its register are built from the same
 * ValueTable index (10, 7, 29, 4), so the two lists line up position by position.
 * ShortCapabilityCatalog and the classes below it inherit these build orders and swap out
 * individual hooks.
 */
using System.Collections.Generic;

/// <summary>
/// Capability catalog with a late capability and its property data.
/// </summary>
internal class ConstantProviderE : BaseCapabilityCatalog
{
    #region Protected Methods

    /// <summary>
    /// Builds the capability list.
    /// </summary>
    /// <returns>The capability entries</returns>
    protected override List<CapabilityEntry> BuildCapabilityBytes()
    {
        // AddSingleCapability is not called here, so an override of it has no effect through this
        // builder.
        List<CapabilityEntry> capabilityBytes = new List<CapabilityEntry>();
        this.AddPrimaryCapability(capabilityBytes);
        this.AddSecondaryCapability(capabilityBytes);
        this.AddExtendedCapability(capabilityBytes);
        this.AddLateCapability(capabilityBytes);
        return capabilityBytes;
    }

    /// <summary>
    /// Builds the property data list.
    /// </summary>
    /// <returns>The property entries</returns>
    protected override List<BankEntry> BuildPropertyData()
    {
        // Builds four registers in the same group order as the capability list.
        List<BankEntry> propertyData = new List<BankEntry>();
        this.AddPrimaryCapability(propertyData);
        this.AddSecondaryCapability(propertyData);
        this.AddExtendedCapability(propertyData);
        // Resolves to the BankEntry overload declared below; the base class has no such overload,
        // so it is declared virtual rather than override.
        this.AddLateCapability(propertyData);
        return propertyData;
    }

    /// <summary>
    /// Adds the primary capability.
    /// </summary>
    /// <param name="capabilityBytes">capabilityBytes</param>
    protected override void AddPrimaryCapability(List<CapabilityEntry> capabilityBytes)
    {
        // Differs from the base primary entry in the first value (index 0 instead of 5) and in the
        // sixth and seventh values (index 2 twice instead of 4 and 6).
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
        // The header uses index 7 where the base used 29; the second and fourth values are index
        // 2, which ShortCapabilityCatalog and FullCapabilityCatalog replace.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(7))
        {
            Capabilities = new List<Capability>()
            {
                (Capability)ValueTable.Get(84),
                (Capability)ValueTable.Get(2),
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
    /// Adds the extended capability.
    /// </summary>
    /// <param name="capabilityBytes">capabilityBytes</param>
    protected override void AddExtendedCapability(List<CapabilityEntry> capabilityBytes)
    {
        // The header uses index 29, which the base used for its secondary group; the sixth value
        // is index 2 where the base had 27.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(29))
        {
            Capabilities = new List<Capability>()
            {
                (Capability)ValueTable.Get(33),
                (Capability)ValueTable.Get(35),
                (Capability)ValueTable.Get(28),
                (Capability)ValueTable.Get(71),
                (Capability)ValueTable.Get(26),
                (Capability)ValueTable.Get(2),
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
        // Three values; ShortCapabilityCatalog, TrimmedCapabilityCatalog and FullCapabilityCatalog
        // keep this prefix (98, 51, 27) and extend it to six, seven and eight values.
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(4))
        {
            Capabilities = new List<Capability>()
            {
                (Capability)ValueTable.Get(98),
                (Capability)ValueTable.Get(51),
                (Capability)ValueTable.Get(27)
            }
        });
    }

    /// <summary>
    /// Adds the primary property data.
    /// </summary>
    /// <param name="propertyData">propertyData</param>
    protected override void AddPrimaryCapability(List<BankEntry> propertyData)
    {
        // Same content as the base primary register.
        BitFieldRegister register = new BitFieldRegister(ValueTable.Get(10));
        register.IndexMap.Add(ValueTable.Get(14), (ConfigParameter)ValueTable.Get(14));
        propertyData.Add(register);
    }

    /// <summary>
    /// Adds the secondary property data.
    /// </summary>
    /// <param name="propertyData">propertyData</param>
    protected override void AddSecondaryCapability(List<BankEntry> propertyData)
    {
        // Same five mappings as the base secondary register, but keyed on index 7 to match this
        // class's secondary capability header.
        BitFieldRegister register = new BitFieldRegister(ValueTable.Get(7));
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
    protected override void AddExtendedCapability(List<BankEntry> propertyData)
    {
        // Keyed on index 29 instead of 84, so it lines up with this class's extended capability
        // entry.
        BitFieldRegister register = new BitFieldRegister(ValueTable.Get(29));
        register.IndexMap.Add(ValueTable.Get(14), (ConfigParameter)ValueTable.Get(5));
        register.IndexMap.Add(ValueTable.Get(29), (ConfigParameter)ValueTable.Get(0));
        propertyData.Add(register);
    }

    /// <summary>
    /// Adds the late property data.
    /// </summary>
    /// <param name="propertyData">propertyData</param>
    protected virtual void AddLateCapability(List<BankEntry> propertyData)
    {
        // Header index 4 matches the late capability entry; the single mapping takes key 0 to
        // parameter 43.
        BitFieldRegister register = new BitFieldRegister(ValueTable.Get(4));
        register.IndexMap.Add(ValueTable.Get(0), (ConfigParameter)ValueTable.Get(43));
        propertyData.Add(register);
    }

    #endregion
}
