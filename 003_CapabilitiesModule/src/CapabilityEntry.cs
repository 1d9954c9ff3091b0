using System.Collections.Generic;

/// <summary>
/// A capability byte of a memory bank: its address and the capability each bit stands for,
/// bit 0 first.
/// </summary>
internal class CapabilityEntry
{
    internal CapabilityEntry(int address)
    {
        Address = address;
        Capabilities = new List<Capability>();
    }

    internal int Address { get; private set; }

    internal List<Capability> Capabilities { get; set; }
}
