using System.Collections.Generic;

// The layouts of the banks by bank version: property entries (BankValues) and capability bytes.
// Which of the part's catalogs and builders lays out which bank and version is not in the tree,
// so no version has a layout here and each builder answers null, as for a bank with no layout.

internal static class BankEntryBuilderA
{
    internal static List<CapabilityEntry> Values(int version) => null;
}

internal static class BankEntryBuilderB
{
    internal static List<CapabilityEntry> Values(int version) => null;
}

internal static class BankEntryBuilderC
{
    internal static List<BankEntry> BankValues(int version) => null;
}

internal static class BankEntryBuilderD
{
    internal static List<BankEntry> BankValues(int version) => null;
}

internal static class BankEntryBuilderE
{
    internal static List<BankEntry> BankValues(int version) => null;
}

internal static class BankEntryBuilderF
{
    internal static List<BankEntry> BankValues(int version) => null;
}

internal static class BankEntryBuilderG
{
    internal static List<BankEntry> BankValues(int version) => null;
}

internal static class BankEntryBuilderH
{
    internal static List<BankEntry> BankValues(int version) => null;
}

internal static class BankEntryBuilderI
{
    internal static List<BankEntry> BankValues(int version) => null;
}

internal static class BankEntryBuilderJ
{
    internal static List<BankEntry> BankValues(int version) => null;
}
