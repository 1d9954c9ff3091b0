/*
 * Extension methods that map a DeviceType to a FixtureFeatures class and a ProtocolType to a
 * ProtocolKinds mode, each by turning the enum value into an offset and switching on it.
 */
using NetworkLayout;

internal static class DeviceTypeRegistry
{
    internal static FixtureFeatures ToDeviceClass(
        this DeviceType type)
    {
        // Subtracting qb(5) gives an offset: for example, offsets 9 and 10 join offset 3 and yield
        // qb(6), while any offset not listed, negative ones included, falls to qb(44).
        switch ((int)type - ValueTable.qb(5))
        {
            case 2:
                return (FixtureFeatures)ValueTable.qb(5);

            case 0:
                return (FixtureFeatures)ValueTable.qb(10);

            case 1:
                return (FixtureFeatures)ValueTable.qb(0);

            case 3:
            case 9:
            case 10:
                return (FixtureFeatures)ValueTable.qb(6);

            default:
                return (FixtureFeatures)ValueTable.qb(44);
        }
    }

    internal static ProtocolKinds ToProtocolMode(
        this ProtocolType type)
    {
        // This uses the same offset scheme as above; offsets 2 and 5 share the qb(10) result, and
        // anything unlisted yields qb(44).
        switch ((int)type - ValueTable.qb(5))
        {
            case 0:
                return (ProtocolKinds)ValueTable.qb(5);

            case 3:
                return (ProtocolKinds)ValueTable.qb(0);

            case 6:
                return (ProtocolKinds)ValueTable.qb(6);

            case 2:
            case 5:
                return (ProtocolKinds)ValueTable.qb(10);

            default:
                return (ProtocolKinds)ValueTable.qb(44);
        }
    }
}
