/*
 * Builds the table of entries for the Dynadimmer feature: each call makes a new list and appends
 * 62 CodeEntry objects in the order written. Every entry takes its Code from ValueProvider.jz, its
 * Label from ResourceLoader.LookupString with a fixed numeric id, and, except for one entry, its
 * Weight from ValueProvider.jz as well. Nothing is cached or shared between calls, so each caller
 * gets its own list and all 62 label lookups run again on every call.
 */
using System.Collections.Generic;

using Utility;

/// <summary>
/// Collection of all the common strings used for MCD - Dynadimmer
/// </summary>
static class EntryTable
{
    /// <summary>
    /// string collection of Dynadimmer
    /// </summary>
    public static List<CodeEntry> BuildEntries()
    {
        // A new list is made on each call, so a caller that adds, removes or edits entries changes
        // only its own copy, and later calls still build the full table.
        List<CodeEntry> dynadimstrings = new List<CodeEntry>();

        // Each line follows the same pattern with object-initializer syntax: Code and Weight come
        // from ValueProvider.jz and Label comes from a resource lookup by id. Stamp is never set
        // here, so every entry keeps the default DateTime value (DateTime.MinValue). Labels are
        // fetched when this method runs, so they are whatever ResourceLoader returns at that
        // moment.
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(2), Label = ResourceLoader.LookupString(34886), Weight = ValueProvider.jz(8) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(4), Label = ResourceLoader.LookupString(34897), Weight = ValueProvider.jz(9) });
        // The jz arguments for Code do not rise in order from line to line (2, 4, then 3 in the
        // first three entries). List order therefore follows these lines as written, and code that
        // reads entries by index depends on that order, not on any sorted key.
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(3), Label = ResourceLoader.LookupString(34857), Weight = ValueProvider.jz(10) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(11), Label = ResourceLoader.LookupString(35223), Weight = ValueProvider.jz(8) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(12), Label = ResourceLoader.LookupString(35183), Weight = ValueProvider.jz(13) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(14), Label = ResourceLoader.LookupString(35175), Weight = ValueProvider.jz(15) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(13), Label = ResourceLoader.LookupString(35115), Weight = ValueProvider.jz(16) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(17), Label = ResourceLoader.LookupString(35126), Weight = ValueProvider.jz(18) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(7), Label = ResourceLoader.LookupString(35097), Weight = ValueProvider.jz(12) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(6), Label = ResourceLoader.LookupString(34839), Weight = ValueProvider.jz(19) });
        // The same jz argument can be used for Weight on more than one line; for example, argument
        // 1 is used here and again two entries later. Duplicate Weight values across entries are
        // therefore expected and are not an error in the table.
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(20), Label = ResourceLoader.LookupString(35304), Weight = ValueProvider.jz(1) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(21), Label = ResourceLoader.LookupString(35273), Weight = ValueProvider.jz(22) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(23), Label = ResourceLoader.LookupString(35199), Weight = ValueProvider.jz(24) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(25), Label = ResourceLoader.LookupString(35144), Weight = ValueProvider.jz(26) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(27), Label = ResourceLoader.LookupString(35161), Weight = ValueProvider.jz(28) });
        // A jz argument used for one entry's Weight can also be another entry's Code; argument 22
        // was a Weight four lines above and is a Code here. Code and Weight are filled
        // independently, and the table keeps no link between them.
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(22), Label = ResourceLoader.LookupString(35662), Weight = ValueProvider.jz(26) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(29), Label = ResourceLoader.LookupString(35654), Weight = ValueProvider.jz(1) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(30), Label = ResourceLoader.LookupString(35669), Weight = ValueProvider.jz(13) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(31), Label = ResourceLoader.LookupString(35446), Weight = ValueProvider.jz(8) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(32), Label = ResourceLoader.LookupString(35404), Weight = ValueProvider.jz(30) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(33), Label = ResourceLoader.LookupString(35396), Weight = ValueProvider.jz(19) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(34), Label = ResourceLoader.LookupString(35766), Weight = ValueProvider.jz(30) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(35), Label = ResourceLoader.LookupString(35743), Weight = ValueProvider.jz(36) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(19), Label = ResourceLoader.LookupString(35726), Weight = ValueProvider.jz(11) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(37), Label = ResourceLoader.LookupString(34868), Weight = ValueProvider.jz(35) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(38), Label = ResourceLoader.LookupString(34816), Weight = ValueProvider.jz(34) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(39), Label = ResourceLoader.LookupString(34847), Weight = ValueProvider.jz(40) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(41), Label = ResourceLoader.LookupString(35350), Weight = ValueProvider.jz(42) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(43), Label = ResourceLoader.LookupString(35810), Weight = ValueProvider.jz(32) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(44), Label = ResourceLoader.LookupString(35788), Weight = ValueProvider.jz(45) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(46), Label = ResourceLoader.LookupString(35255), Weight = ValueProvider.jz(34) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(47), Label = ResourceLoader.LookupString(35215), Weight = ValueProvider.jz(40) });
        // Each line is a separate Add call, so an exception thrown by ValueProvider.jz or by
        // LookupString for one entry stops the method there. No partly built list is returned.
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(48), Label = ResourceLoader.LookupString(35225), Weight = ValueProvider.jz(13) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(49), Label = ResourceLoader.LookupString(35556), Weight = ValueProvider.jz(48) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(50), Label = ResourceLoader.LookupString(35583), Weight = ValueProvider.jz(51) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(52), Label = ResourceLoader.LookupString(35527), Weight = ValueProvider.jz(45) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(53), Label = ResourceLoader.LookupString(35734), Weight = ValueProvider.jz(50) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(54), Label = ResourceLoader.LookupString(35683), Weight = ValueProvider.jz(53) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(55), Label = ResourceLoader.LookupString(35703), Weight = ValueProvider.jz(25) });
        // Moving a line changes the position of that entry in the returned list but not its Code,
        // Label or Weight, since each value is computed only from the arguments on that same line.
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(15), Label = ResourceLoader.LookupString(35801), Weight = ValueProvider.jz(14) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(24), Label = ResourceLoader.LookupString(35750), Weight = ValueProvider.jz(56) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(57), Label = ResourceLoader.LookupString(35773), Weight = ValueProvider.jz(49) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(58), Label = ResourceLoader.LookupString(35290), Weight = ValueProvider.jz(21) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(59), Label = ResourceLoader.LookupString(35282), Weight = ValueProvider.jz(41) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(60), Label = ResourceLoader.LookupString(35234), Weight = ValueProvider.jz(61) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(62), Label = ResourceLoader.LookupString(34925), Weight = ValueProvider.jz(63) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(64), Label = ResourceLoader.LookupString(34916), Weight = ValueProvider.jz(65) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(36), Label = ResourceLoader.LookupString(34941), Weight = ValueProvider.jz(58) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(66), Label = ResourceLoader.LookupString(35460), Weight = ValueProvider.jz(14) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(67), Label = ResourceLoader.LookupString(35432), Weight = ValueProvider.jz(51) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(68), Label = ResourceLoader.LookupString(35455), Weight = ValueProvider.jz(69) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(70), Label = ResourceLoader.LookupString(35007), Weight = ValueProvider.jz(39) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(71), Label = ResourceLoader.LookupString(34995), Weight = ValueProvider.jz(72) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(73), Label = ResourceLoader.LookupString(34947), Weight = ValueProvider.jz(2) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(74), Label = ResourceLoader.LookupString(35500), Weight = ValueProvider.jz(22) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(75), Label = ResourceLoader.LookupString(35491), Weight = ValueProvider.jz(25) });
        // This is the only entry whose Weight is the literal -1 instead of a jz result, so any
        // code that treats negative weights specially meets this one entry.
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(76), Label = ResourceLoader.LookupString(35504), Weight = -1 });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(77), Label = ResourceLoader.LookupString(35411), Weight = ValueProvider.jz(33) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(78), Label = ResourceLoader.LookupString(35385), Weight = ValueProvider.jz(44) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(79), Label = ResourceLoader.LookupString(35338), Weight = ValueProvider.jz(65) });
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(80), Label = ResourceLoader.LookupString(35629), Weight = ValueProvider.jz(31) });
        // This is the last of the 62 entries. A new entry added below keeps the existing positions
        // unchanged, while inserting one higher up shifts every later index by one.
        dynadimstrings.Add(new CodeEntry { Code = ValueProvider.jz(81), Label = ResourceLoader.LookupString(35617), Weight = ValueProvider.jz(82) });

        // The list is returned with all 62 entries in insertion order. Because a new list is built
        // on each call, two calls never return the same instance, even though their contents are
        // built the same way.
        return dynadimstrings;
    }
}
