/*
 * Defines a fixed set of capability profiles and picks which of them apply for a given
 * capabilities mode. Each profile builds a command from two ValueTable entries through
 * CommandFactory.je, then sets a protocol filter, a device-type filter, or both. The class keeps
 * no state, so every value is looked up again from ValueTable.qb each time it is read. CommandsFor
 * is the entry point: it checks the mode and returns either a one-element list or the full set of
 * profiles.
 */
using CapabilitiesModule;
using System.Collections.Generic;

/// <summary>
/// The class has no fields, so nothing is cached: reading the same profile twice means two table
/// lookups and two CommandFactory.je calls.
/// </summary>
internal static class AccessLevelKeys
{
    /// <summary>
    /// Each getter builds a new CapabilityKey on every read, so no two callers ever hold the same
    /// instance. Profiles set Protocols, DeviceTypes or both as shown; a member left unset keeps the CapabilityKey
    /// default.
    /// </summary>
    internal static CapabilityKey CommandProfile01 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(19),
                ValueTable.qb(5)))
        {
            // The table integer is cast to ProtocolKinds with no range check; C# accepts any int
            // in an enum cast, so a value with no named member is stored as it is.
            Protocols = (ProtocolKinds)ValueTable.qb(44)
        };

    /// <summary>
    /// Profiles 01 to 05 all take ValueTable.qb(19) as the first command argument, so their
    /// commands differ only in the second argument.
    /// </summary>
    internal static CapabilityKey CommandProfile02 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(19),
                ValueTable.qb(72)))
        {
            // Profiles 02, 04, 05 and 07 use the protocol value qb(4); profiles 01, 03 and 06 use
            // qb(44).
            Protocols = (ProtocolKinds)ValueTable.qb(4)
        };

    internal static CapabilityKey CommandProfile03 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(19),
                ValueTable.qb(68)))
        {
            Protocols = (ProtocolKinds)ValueTable.qb(44)
        };

    /// <summary>
    /// Only profiles 04 and 07 set both Protocols and DeviceTypes, so they filter by protocol and
    /// device class together.
    /// </summary>
    internal static CapabilityKey CommandProfile04 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(19),
                ValueTable.qb(20)))
        {
            Protocols = (ProtocolKinds)ValueTable.qb(4),
            DeviceTypes = (FixtureFeatures)ValueTable.qb(6)
        };

    internal static CapabilityKey CommandProfile05 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(19),
                ValueTable.qb(21)))
        {
            // The protocol value here matches profile 02, but the second command argument is
            // qb(21) rather than qb(72).
            Protocols = (ProtocolKinds)ValueTable.qb(4)
        };

    /// <summary>
    /// Profiles 06, 07 and 08 keep qb(5) as the second argument, as profile 01 does, while their
    /// first argument moves through qb(119), qb(120) and qb(121).
    /// </summary>
    internal static CapabilityKey CommandProfile06 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(119),
                ValueTable.qb(5)))
        {
            Protocols = (ProtocolKinds)ValueTable.qb(44)
        };

    internal static CapabilityKey CommandProfile07 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(120),
                ValueTable.qb(5)))
        {
            Protocols = (ProtocolKinds)ValueTable.qb(4),
            DeviceTypes = (FixtureFeatures)ValueTable.qb(10)
        };

    internal static CapabilityKey CommandProfile08 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(121),
                ValueTable.qb(5)))
        {
            // From profile 08 onward only DeviceTypes is set, so Protocols keeps the CapabilityKey
            // default.
            DeviceTypes = (FixtureFeatures)ValueTable.qb(43)
        };

    /// <summary>
    /// Profiles 08 and 09 share the first argument qb(121) but have different second arguments and
    /// different DeviceTypes values.
    /// </summary>
    internal static CapabilityKey CommandProfile09 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(121),
                ValueTable.qb(72)))
        {
            DeviceTypes = (FixtureFeatures)ValueTable.qb(5)
        };

    /// <summary>
    /// Profiles 10 to 15 all use qb(2) as the second command argument, and each has its own first
    /// argument.
    /// </summary>
    internal static CapabilityKey CommandProfile10 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(122),
                ValueTable.qb(2)))
        {
            DeviceTypes = (FixtureFeatures)ValueTable.qb(5)
        };

    internal static CapabilityKey CommandProfile11 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(82),
                ValueTable.qb(2)))
        {
            DeviceTypes = (FixtureFeatures)ValueTable.qb(6)
        };

    internal static CapabilityKey CommandProfile12 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(123),
                ValueTable.qb(2)))
        {
            DeviceTypes = (FixtureFeatures)ValueTable.qb(6)
        };

    internal static CapabilityKey CommandProfile13 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(124),
                ValueTable.qb(2)))
        {
            // Within the qb(2) group, profile 13 is the only one with DeviceTypes qb(44); profile
            // 10 uses qb(5), and profiles 11, 12, 14 and 15 use qb(6).
            DeviceTypes = (FixtureFeatures)ValueTable.qb(44)
        };

    internal static CapabilityKey CommandProfile14 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(125),
                ValueTable.qb(2)))
        {
            DeviceTypes = (FixtureFeatures)ValueTable.qb(6)
        };

    internal static CapabilityKey CommandProfile15 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(126),
                ValueTable.qb(2)))
        {
            DeviceTypes = (FixtureFeatures)ValueTable.qb(6)
        };

    internal static CapabilityKey CommandProfile16 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(127),
                ValueTable.qb(5)))
        {
            DeviceTypes = (FixtureFeatures)ValueTable.qb(44)
        };

    /// <summary>
    /// Profiles 16 and 17 share the first argument qb(127) and differ only in the second, qb(5)
    /// against qb(0); pairs 20/21 and 22/23 follow the same pattern.
    /// </summary>
    internal static CapabilityKey CommandProfile17 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(127),
                ValueTable.qb(0)))
        {
            DeviceTypes = (FixtureFeatures)ValueTable.qb(44)
        };

    internal static CapabilityKey CommandProfile18 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(128),
                ValueTable.qb(5)))
        {
            DeviceTypes = (FixtureFeatures)ValueTable.qb(44)
        };

    internal static CapabilityKey CommandProfile19 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(129),
                ValueTable.qb(5)))
        {
            // Among profiles 16 to 23, profile 19 is the only one with DeviceTypes qb(6); the
            // others use qb(44).
            DeviceTypes = (FixtureFeatures)ValueTable.qb(6)
        };

    internal static CapabilityKey CommandProfile20 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(130),
                ValueTable.qb(5)))
        {
            DeviceTypes = (FixtureFeatures)ValueTable.qb(44)
        };

    internal static CapabilityKey CommandProfile21 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(130),
                ValueTable.qb(0)))
        {
            DeviceTypes = (FixtureFeatures)ValueTable.qb(44)
        };

    internal static CapabilityKey CommandProfile22 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(131),
                ValueTable.qb(5)))
        {
            DeviceTypes = (FixtureFeatures)ValueTable.qb(44)
        };

    internal static CapabilityKey CommandProfile23 =>
        new CapabilityKey(
            CommandFactory.je(
                ValueTable.qb(131),
                ValueTable.qb(0)))
        {
            DeviceTypes = (FixtureFeatures)ValueTable.qb(44)
        };

    #region "Collections"

    /// <summary>
    /// Builds a new list from freshly created keys on every call, so a caller can add, remove or
    /// change entries without affecting any other caller.
    /// </summary>
    internal static List<CapabilityKey> CommandsFor(
        CapabilitiesMode mode)
    {
        // The mode is compared to ValueTable.qb(5) as an int. Only an exact match takes this short
        // path; any other value, including one with no named CapabilitiesMode member, gets the
        // full list.
        if ((int)mode == ValueTable.qb(5))
        {
            // In this mode profile 06 is the only key offered.
            return new List<CapabilityKey>()
            {
                CommandProfile06
            };
        }

        // The list holds 21 keys in the order written, so profile 10 comes after 11 and 12 for any
        // caller that walks the list.
        return new List<CapabilityKey>()
        {
            CommandProfile01,
            CommandProfile02,
            CommandProfile03,
            CommandProfile04,
            CommandProfile06,
            CommandProfile07,
            CommandProfile08,
            CommandProfile09,
            CommandProfile11,
            CommandProfile12,
            CommandProfile10,
            CommandProfile13,
            CommandProfile14,
            CommandProfile16,
            CommandProfile17,
            CommandProfile18,
            CommandProfile19,
            CommandProfile20,
            CommandProfile21,
            CommandProfile22,
            CommandProfile23
        };
    }

    #endregion
}
