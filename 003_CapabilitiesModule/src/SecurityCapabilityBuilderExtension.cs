/*
 * Overrides the virtual steps of SecurityCapabilityBuilder: capabilities gain an entry under key
 * index 4, and properties gain a register under index 4 plus two more mappings in the register
 * under 29. The index-84 parts are inherited unchanged.
 */
using System.Collections.Generic;

internal class SecurityCapabilityBuilderExtension : SecurityCapabilityBuilder
{
    /// <summary>
    /// The security entry goes between the secondary and tertiary entries, so the list order is 10,
    /// 29, 4, 84.
    /// </summary>
    protected override List<CapabilityEntry> CreateCapabilityBytes()
    {
        var capabilityBytes = new List<CapabilityEntry>();

        this.FillPrimaryCapability(capabilityBytes);
        this.FillSecondaryCapability(capabilityBytes);
        this.FillSecurityCapability(capabilityBytes);
        this.FillTertiaryCapability(capabilityBytes);
        return capabilityBytes;
    }

    /// <summary>
    /// Keeps the base pair of 14 to 63 and adds keys 5 and 0, giving three distinct keys in one
    /// register.
    /// </summary>
    protected override void FillSecurityProperty(List<BankEntry> propertyData)
    {
        var register = new BitFieldRegister(ValueTable.Get(29));
        register.IndexMap.Add(ValueTable.Get(5), (ConfigParameter)ValueTable.Get(20));
        register.IndexMap.Add(ValueTable.Get(0), (ConfigParameter)ValueTable.Get(86));
        register.IndexMap.Add(ValueTable.Get(14), (ConfigParameter)ValueTable.Get(63));
        propertyData.Add(register);
    }

    /// <summary>
    /// Fills the step the base leaves empty, so the property list becomes registers 29, 4 and 84,
    /// in that order.
    /// </summary>
    protected override void FillEmptyProperties(List<BankEntry> propertyData)
    {
        var register = new BitFieldRegister(ValueTable.Get(4));
        register.IndexMap.Add(ValueTable.Get(0), (ConfigParameter)ValueTable.Get(64));
        register.IndexMap.Add(ValueTable.Get(14), (ConfigParameter)ValueTable.Get(21));
        register.IndexMap.Add(ValueTable.Get(10), (ConfigParameter)ValueTable.Get(24));
        propertyData.Add(register);
    }

    protected void FillSecurityCapability(List<CapabilityEntry> capabilityBytes)
    {
        capabilityBytes.Add(new CapabilityEntry(ValueTable.Get(4))
        {
            Capabilities = new List<Capability>
            {
                (Capability)ValueTable.Get(2),
                (Capability)ValueTable.Get(2),
                (Capability)ValueTable.Get(2),
                (Capability)ValueTable.Get(22)
            }
        });
    }
}
