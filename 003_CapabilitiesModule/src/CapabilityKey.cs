using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A memory bank that holds capabilities or properties, with the protocols and the kinds of
/// device it is found on; a kind left unset means every kind. Two keys of the same bank are equal.
/// </summary>
internal class CapabilityKey : IEquatable<CapabilityKey>
{
    internal CapabilityKey(ushort address)
    {
        Address = address;
        Protocols = ProtocolKinds.All;
        DeviceTypes = FixtureFeatures.All;
    }

    internal ushort Address { get; private set; }

    internal ProtocolKinds Protocols { get; set; }

    internal FixtureFeatures DeviceTypes { get; set; }

    /// <summary>
    /// A bank of every kind of device is found on any device, even one of no known kind.
    /// </summary>
    internal bool Supports(List<FixtureFeatures> deviceTypes)
    {
        return DeviceTypes == FixtureFeatures.All || deviceTypes.Any(type => (DeviceTypes & type) != 0);
    }

    internal bool Supports(ProtocolKinds protocol)
    {
        return (Protocols & protocol) != 0;
    }

    public bool Equals(CapabilityKey other)
    {
        return other != null && Address == other.Address;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as CapabilityKey);
    }

    public override int GetHashCode()
    {
        return Address;
    }
}
