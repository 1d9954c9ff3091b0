/*
 * Implements both the capability getter and the property getter in one class. The capability
 * getter builds primary, secondary and tertiary entries under key indices 10, 29 and 84. The
 * property getter builds bit-field registers keyed by 29 and 84, with an empty middle step between
 * them. Each list is created fresh per call, and every step is virtual, so
 * SecurityCapabilityBuilderExtension can replace or insert steps while the getters stay the same.
 */
using System.Collections.Generic;

internal class SecurityCapabilityBuilder : CapabilityProviderBase, IEntryProvider
{
    public List<CapabilityEntry> GetCustomCapabilitiesCapabilityBytes()
    {
        return this.CreateCapabilityBytes();
    }

    public List<BankEntry> GetEntries()
    {
        return this.CreatePropertyData();
    }

    /// <summary>
    /// The order of these three calls sets the list order: entry 10, then 29, then 84.
    /// </summary>
    protected virtual List<CapabilityEntry> CreateCapabilityBytes()
    {
        var capabilityBytes = new List<CapabilityEntry>();

        this.FillPrimaryCapability(capabilityBytes);
        this.FillSecondaryCapability(capabilityBytes);
        this.FillTertiaryCapability(capabilityBytes);
        return capabilityBytes;
    }

    /// <summary>
    /// The middle step adds nothing here, so the base result is two registers, keyed 29 and then
    /// 84, matching the secondary and tertiary capability keys.
    /// </summary>
    protected virtual List<BankEntry> CreatePropertyData()
    {
        var propertyData = new List<BankEntry>();

        this.FillSecurityProperty(propertyData);
        this.FillEmptyProperties(propertyData);
        this.FillExtendedProperty(propertyData);
        return propertyData;
    }

    /// <summary>
    /// Maps key index 14 to parameter index 63; the extension keeps this pair and adds two more.
    /// </summary>
    protected virtual void FillSecurityProperty(List<BankEntry> propertyData)
    {
        var register = new BitFieldRegister(ValueTable.Get(29));
        register.IndexMap.Add(ValueTable.Get(14), (ConfigParameter)ValueTable.Get(63));
        propertyData.Add(register);
    }

    protected virtual void FillEmptyProperties(List<BankEntry> propertyData)
    {
    }

    protected virtual void FillExtendedProperty(List<BankEntry> propertyData)
    {
        var register = new BitFieldRegister(ValueTable.Get(84));
        // Each field maps a bit position to a parameter; if IndexMap is a dictionary, adding the
        // same position twice throws.
        register.IndexMap.Add(ValueTable.Get(0), (ConfigParameter)ValueTable.Get(75));
        register.IndexMap.Add(ValueTable.Get(14), (ConfigParameter)ValueTable.Get(73));
        propertyData.Add(register);
    }

    protected virtual void FillPrimaryCapability(List<CapabilityEntry> capabilityBytes)
    {
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(10))
        {
            Capabilities = new List<Capability>
            {
                (Capability)ValueTable.Get(16),
                (Capability)ValueTable.Get(17),
                (Capability)ValueTable.Get(67),
                (Capability)ValueTable.Get(46),
                (Capability)ValueTable.Get(100),
                (Capability)ValueTable.Get(23)
            }
        });
    }

    protected virtual void FillSecondaryCapability(List<CapabilityEntry> capabilityBytes)
    {
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(29))
        {
            Capabilities = new List<Capability>
            {
                (Capability)ValueTable.Get(59)
            }
        });
    }

    /// <summary>
    /// The fifth capability is the index-2 value, which other builders in this module also repeat
    /// inside their entries.
    /// </summary>
    protected virtual void FillTertiaryCapability(List<CapabilityEntry> capabilityBytes)
    {
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(84))
        {
            Capabilities = new List<Capability>
            {
                (Capability)ValueTable.Get(58),
                (Capability)ValueTable.Get(61),
                (Capability)ValueTable.Get(65),
                (Capability)ValueTable.Get(68),
                (Capability)ValueTable.Get(2),
                (Capability)ValueTable.Get(62)
            }
        });
    }
}
