/*
 * The public getter calls the virtual CreateCapabilityBytes, which makes an empty list and passes
 * it to the virtual FillCapabilityBytes. Subclasses therefore change the result by overriding only
 * the fill step.
 */
using System.Collections.Generic;

internal class BaseCapabilityBuilder : CapabilityProviderBase
{
    public List<CapabilityEntry> GetCustomCapabilitiesCapabilityBytes()
    {
        return this.CreateCapabilityBytes();
    }

    protected virtual List<CapabilityEntry> CreateCapabilityBytes()
    {
        var capabilityBytes = new List<CapabilityEntry>();

        this.FillCapabilityBytes(capabilityBytes);

        return capabilityBytes;
    }

    /// <summary>
    /// Adds nothing here, so this class on its own returns an empty list.
    /// </summary>
    protected virtual void FillCapabilityBytes(List<CapabilityEntry> capabilityBytes)
    {
    }
}
