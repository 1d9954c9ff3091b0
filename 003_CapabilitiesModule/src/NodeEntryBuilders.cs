using System.Collections.Generic;

// The layouts of the banks by bank version: capability bytes (Values) and property entries.
// Which of the part's catalogs and builders lays out which bank and version is not in the tree,
// so no version has a layout here and each builder answers null, as for a bank with no layout.

internal static class NodeEntryBuilderA
{
    internal static List<CapabilityEntry> Values(int version) => null;

    internal static List<BankEntry> BankValues(int version) => null;
}

internal static class NodeEntryBuilderB
{
    internal static List<CapabilityEntry> Values(int version) => null;
}

internal static class NodeEntryBuilderC
{
    internal static List<CapabilityEntry> Values(int version) => null;

    internal static List<BankEntry> BankValues(int version) => null;
}

internal static class NodeEntryBuilderD
{
    internal static List<CapabilityEntry> Values(int version) => null;
}

internal static class NodeEntryBuilderE
{
    internal static List<CapabilityEntry> Values(int version) => null;
}

internal static class NodeEntryBuilderF
{
    internal static List<CapabilityEntry> Values(int version) => null;

    internal static List<BankEntry> BankValues(int version) => null;
}

internal static class NodeEntryBuilderG
{
    internal static List<CapabilityEntry> Values(int version) => null;
}

internal static class NodeEntryBuilderH
{
    internal static List<CapabilityEntry> Values(int version) => null;
}

internal static class NodeEntryBuilderI
{
    internal static List<CapabilityEntry> Values(int version) => null;
}

internal static class NodeEntryBuilderJ
{
    internal static List<CapabilityEntry> Values(int version) => null;
}

internal static class NodeEntryBuilderK
{
    internal static List<CapabilityEntry> Values(int version) => null;
}

internal static class NodeEntryBuilderL
{
    internal static List<CapabilityEntry> Values(int version) => null;
}
