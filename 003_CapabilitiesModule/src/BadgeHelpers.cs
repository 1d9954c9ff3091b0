/*
 * Turns a device's reported list of sub-capability, memory bank group and version triples into a
 * list of feature results, using fixed catalogue tables of layout rows. BuildFeatures is the entry
 * point: it checks the list for null and then runs three passes in a fixed order, so the output
 * holds the direct row matches first, then the occupancy/daylight result, then the ActiLume mode,
 * general and scene results. Direct matches look up each reported entry in the main table and copy
 * that row's result. The other passes test whether a whole multi-row layout is present and then
 * emit results built in code. LoadVersionedSubCapabilities runs the other way and flattens every
 * catalogue row back into reported-entry form. Each table method builds fresh row objects on every
 * call, and ContainsLayout relies on that object identity within one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CapabilitiesModule;
using CommLayerInterface;
using Utility;

/// <summary>
/// Static and stateless. All shared data is rebuilt from the table methods on each call, so callers
/// need no setup and no call order beyond passing a non-null list.
/// </summary>
internal static class BadgeHelpers
{
    /// <summary>
    /// Each pass appends to the same list. The ActiLume passes can each add up to two results
    /// independently, so one reported list can yield several results for related features.
    /// </summary>
    internal static List<FeatureResult> BuildFeatures(
        List<VersionedSubCapability> versionedSubCapabilities)
    {
        // A null list is rejected up front. The string passed to ArgumentNullException's
        // single-argument constructor is used as its parameter name. An empty list is allowed and
        // flows through every pass, producing no direct matches and no layout matches, so the
        // result is an empty list.
        if (versionedSubCapabilities == null)
        {
            throw new ArgumentNullException(ErrorMessages.py(25014));
        }

        // The passes below only append, so results appear in pass order and, within the direct
        // pass, in the order of the reported entries.
        var features = new List<FeatureResult>();

        // Direct row lookups come first. They are independent of the layout passes, so a reported
        // entry used to satisfy a layout can also produce its own direct result if the main table
        // holds a row with the same key.
        AddMatchingResults(versionedSubCapabilities, features);
        // At most one occupancy/daylight result is added. The primary layout wins over the
        // fallback layout.
        AddOccupancyDaylightResults(versionedSubCapabilities, features);
        // Runs the mode, general and scene checks, each on its own, so any subset of them can
        // contribute.
        AddActiLumeResults(versionedSubCapabilities, features);

        // A new list is returned on every call, so callers may change it freely without affecting
        // later calls.
        return features;
    }

    /// <summary>
    /// Flattens every catalogue row, across all seven tables, into the same triple shape that
    /// BuildFeatures consumes. Rows that appear in more than one table with identical constructor
    /// arguments, such as the shared first row of the two occupancy layouts, come out once per
    /// table. The result can therefore hold repeated keys.
    /// </summary>
    internal static List<VersionedSubCapability> LoadVersionedSubCapabilities()
    {
        var versionedCapabilities = new List<VersionedSubCapability>();

        // AllLayouts concatenates the tables in a fixed order, so the output order is the main
        // table first and then the occupancy, fallback, mode, general, alternate and scene
        // layouts.
        foreach (var subCapabilityRecord in AllLayouts())
        {
            // Only the key parts are copied. The row's result object is not carried over, which is
            // why the layout-only rows with a null result are safe here. MemoryBankId takes the
            // group's ushort Id, the same value the matching code compares against.
            versionedCapabilities.Add(new VersionedSubCapability()
            {
                SubCapability = subCapabilityRecord.SubCapability,
                MemoryBankId = subCapabilityRecord.MemoryBank.MemoryBankId.Id,
                Version = subCapabilityRecord.MemoryBank.Version
            });
        }

        // Rows are emitted one per catalogue row with no de-duplication, so the count equals the
        // sum of all table lengths.
        return versionedCapabilities;
    }

    /// <summary>
    /// For each reported entry, this finds the main-table row with an equal sub-capability, an
    /// equal version according to MemoryBankVersion's Equals, and an equal group Id, and appends
    /// that row's result. Entries with no matching row are skipped silently.
    /// </summary>
    private static void AddMatchingResults(
        List<VersionedSubCapability> versionedSubCapabilities,
        List<FeatureResult> features)
    {
        // Built once per pass and shared by every lookup in the loop, instead of being rebuilt for
        // each reported entry.
        var layout = FeatureLayout();

        // Iterates a copy of the caller's list. A reported entry that repeats the same key yields
        // the same row's result once per repetition, because nothing de-duplicates here.
        foreach (var versioned in versionedSubCapabilities.ToList())
        {
            // SingleOrDefault returns null when no row matches, but it throws
            // InvalidOperationException if two or more main-table rows match one entry. Any row
            // added to the table must therefore differ from every existing row in at least one of
            // the three compared parts.
            var record = layout.SingleOrDefault(x =>
                x.SubCapability == versioned.SubCapability &&
                x.MemoryBank.Version.Equals(versioned.Version) &&
                x.MemoryBank.MemoryBankId.Id == versioned.MemoryBankId);

            // A null record means the device reports something the main table does not list. That
            // entry contributes nothing, and no error is raised.
            if (record != null)
            {
                features.Add(new FeatureResult(
                    record.Feature.FeatureSettings,
                    record.Feature.FeatureScript));
            }
        }
    }

    /// <summary>
    /// Two layouts are tried in order. Both share an identical first row, and their second rows
    /// differ only in the last-location argument. The two branches emit the same feature id with
    /// different settings values and different script strings.
    /// </summary>
    private static void AddOccupancyDaylightResults(
        List<VersionedSubCapability> versionedSubCapabilities,
        List<FeatureResult> features)
    {
        // Requires every row of the primary layout to be matched by some reported entry. Matching
        // only the shared first row is not enough.
        if (ContainsLayout(versionedSubCapabilities, OccupancyDaylightLayout()))
        {
            features.Add(new FeatureResult(
                new FeatureSettings(FeatureSet.OccupancyDaylight.FeatureId, ValueTable.qb(5), null),
                ErrorMessages.py(27230)));
            // Returning here stops the fallback check. If a device happened to satisfy both
            // layouts, only the primary result is added.
            return;
        }

        // Reached only when the primary layout is incomplete. Because the first rows are
        // identical, the second row's last location is what decides between the two layouts.
        if (ContainsLayout(versionedSubCapabilities, OccupancyDaylightFallbackLayout()))
        {
            features.Add(new FeatureResult(
                new FeatureSettings(FeatureSet.OccupancyDaylight.FeatureId, ValueTable.qb(0), null),
                ErrorMessages.py(27256)));
        }
    }

    /// <summary>
    /// The three checks are independent. A device can satisfy the mode layout, the general layouts
    /// and the scene layout in any combination, and each satisfied check appends its own results.
    /// </summary>
    private static void AddActiLumeResults(
        List<VersionedSubCapability> versionedSubCapabilities,
        List<FeatureResult> features)
    {
        // The mode result depends only on the four-row mode layout being present in full.
        AddActiLumeModeResult(versionedSubCapabilities, features);
        AddActiLumeGeneralResults(versionedSubCapabilities, features);
        // Runs last, so when several ActiLume results are produced, the scene result follows the
        // mode and general ones.
        AddActiLumeSceneResult(versionedSubCapabilities, features);
    }

    /// <summary>
    /// Adds one result when all four mode-layout rows are reported. Three out of four produces
    /// nothing.
    /// </summary>
    private static void AddActiLumeModeResult(
        List<VersionedSubCapability> versionedSubCapabilities,
        List<FeatureResult> features)
    {
        // Presence means every row is matched. See ContainsLayout for how repeated reports are
        // counted.
        if (ContainsLayout(versionedSubCapabilities, ActiLumeModeLayout()))
        {
            features.Add(new FeatureResult(
                new FeatureSettings(FeatureSet.ActiLumeMode.FeatureId, ValueTable.qb(5), null),
                ErrorMessages.py(27154)));
        }
    }

    /// <summary>
    /// Emits either a wireless pair or a wired pair of results, never both. Which pair is chosen
    /// depends on a separate sub-capability check. Nothing is emitted unless the general layout or
    /// its alternate is fully present.
    /// </summary>
    private static void AddActiLumeGeneralResults(
        List<VersionedSubCapability> versionedSubCapabilities,
        List<FeatureResult> features)
    {
        // The general and alternate layouts differ only in the version argument of their first
        // row, so either version of that row, together with the two shared rows, qualifies.
        if (!ContainsLayout(versionedSubCapabilities, ActiLumeLayout()) &&
            !ContainsLayout(versionedSubCapabilities, ActiLumeAlternateLayout()))
        {
            return;
        }

        // This looks at the raw integer value of each reported sub-capability, not at a layout
        // row. Any single reported entry whose sub-capability converts to qb(9) selects the
        // wireless pair, whatever its group or version.
        if (versionedSubCapabilities.Any(cap => (int)cap.SubCapability == ValueTable.qb(9)))
        {
            // Wireless pair: a general result and a mode result. The mode feature id has the
            // py(24721) string appended, the same suffix used for the wired mode and wired scene
            // ids.
            features.Add(new FeatureResult(
                new FeatureSettings(FeatureSet.ActiLumeWirelessGeneral.FeatureId, ValueTable.qb(5), null),
                ErrorMessages.py(27143)));
            features.Add(new FeatureResult(
                new FeatureSettings(FeatureSet.ActiLumeWirelessMode.FeatureId + ErrorMessages.py(24721), ValueTable.qb(5), null),
                ErrorMessages.py(27175)));
            // Returning prevents the wired pair from being added as well.
            return;
        }

        // Wired pair: chosen when no reported sub-capability converts to qb(9). It has the same
        // shape as the wireless pair, with wired feature ids and different script strings.
        features.Add(new FeatureResult(
            new FeatureSettings(FeatureSet.ActiLumeWiredGeneral.FeatureId, ValueTable.qb(5), null),
            ErrorMessages.py(27588)));
        features.Add(new FeatureResult(
            new FeatureSettings(FeatureSet.ActiLumeWiredMode.FeatureId + ErrorMessages.py(24721), ValueTable.qb(5), null),
            ErrorMessages.py(27617)));
    }

    /// <summary>
    /// Adds one result when the single-row scene layout is present, that is, when any reported
    /// entry matches that row.
    /// </summary>
    private static void AddActiLumeSceneResult(
        List<VersionedSubCapability> versionedSubCapabilities,
        List<FeatureResult> features)
    {
        // With a one-row layout, ContainsLayout reduces to checking that at least one reported
        // entry matches the row.
        if (ContainsLayout(versionedSubCapabilities, ActiLumeSceneLayout()))
        {
            features.Add(new FeatureResult(
                new FeatureSettings(FeatureSet.ActiLumeWiredScene.FeatureId + ErrorMessages.py(24721), ValueTable.qb(5), null),
                ErrorMessages.py(27547)));
        }
    }

    /// <summary>
    /// Checks whether every row of a layout is matched by at least one reported entry. Extra
    /// reported entries that match nothing are ignored. Rows are compared by object identity in the
    /// tally, which only works because the caller builds the layout once and passes the same list
    /// instance throughout this call.
    /// </summary>
    private static bool ContainsLayout(
        List<VersionedSubCapability> versionedSubCapabilities,
        List<LayoutEntry> layout)
    {
        // Collects the distinct layout row objects that have been matched so far. LayoutEntry does
        // not override Equals, so Contains compares references. Two rows with identical arguments
        // are still counted separately.
        var found = new List<LayoutEntry>();

        // Walks a copy of the reported list. The order does not affect the outcome, because only
        // the set of matched rows matters.
        foreach (var versioned in versionedSubCapabilities.ToList())
        {
            // FirstOrDefault takes the first matching row and never throws on several matches. If
            // two layout rows had identical keys, only the first could ever be tallied, and that
            // layout could never be complete.
            var record = layout.FirstOrDefault(x =>
                x.SubCapability == versioned.SubCapability &&
                x.MemoryBank.Version.Equals(versioned.Version) &&
                x.MemoryBank.MemoryBankId.Id == versioned.MemoryBankId);

            // Skipping rows already tallied stops repeated reports from inflating the count. For
            // example, with a two-row layout and a reported list that matches row A twice but not
            // row B, the tally stays at 1, not 2. The check then correctly finds 1 ≠ 2 and reports
            // the layout as absent.
            if (record != null && !found.Contains(record))
            {
                found.Add(record);
            }
        }

        // The tally counts the distinct layout rows that some reported entry matches.
        // The layout counts as present when that tally equals the layout's length. With an empty
        // reported list the tally is 0, so any non-empty layout is absent.
        return found.Count == layout.Count;
    }

    /// <summary>
    /// Shorthand for building one table row. The arguments are, in order, the sub-capability as an
    /// int, the last location, the version, the memory bank group, and the result to emit, which
    /// may be null for rows used only in layout checks.
    /// </summary>
    private static LayoutEntry Entry(int subCapability, int lastLocation, int version,
        BadgeGroup memoryBankId, FeatureResult featureResult)
    {
        // The int is cast straight to the SubCapability enum with no range check. A value with no
        // named member still becomes a valid enum value and compares by its number.
        return new LayoutEntry((SubCapability)subCapability,
            new MemoryBankWithVersion(lastLocation, version, memoryBankId), featureResult);
    }

    /// <summary>
    /// Concatenates every table into one list for LoadVersionedSubCapabilities. The order of the
    /// AddRange calls sets the order of that method's output.
    /// </summary>
    private static List<LayoutEntry> AllLayouts()
    {
        var entries = new List<LayoutEntry>();

        // The main table comes first and makes up most of the rows.
        entries.AddRange(FeatureLayout());
        // The two occupancy layouts share an identical first row, so this row appears twice in the
        // combined list.
        entries.AddRange(OccupancyDaylightLayout());
        entries.AddRange(OccupancyDaylightFallbackLayout());
        entries.AddRange(ActiLumeModeLayout());
        entries.AddRange(ActiLumeLayout());
        entries.AddRange(ActiLumeAlternateLayout());
        entries.AddRange(ActiLumeSceneLayout());

        return entries;
    }

    /// <summary>
    /// Main lookup table for the direct pass. Each row maps one key made of sub-capability, last
    /// location and version (the version pair) and group to the result to emit. Many features have
    /// several rows that keep the same sub-capability and group and vary the last location or
    /// version, so the reported version decides which settings value and script string apply.
    /// </summary>
    private static List<LayoutEntry> FeatureLayout()
    {
        // A fresh list with fresh row objects is built on every call, so changing a returned list
        // cannot affect later calls.
        var entries = new List<LayoutEntry>();

        // The version argument here, qb(57), is also used by the following row and by every row of
        // the ActiLume mode layout.
        entries.Add(Entry(ValueTable.qb(36), ValueTable.qb(15), ValueTable.qb(57), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(15)),
            new FeatureResult(new FeatureSettings(FeatureSet.ActiLumeGeneral.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26336))));
        entries.Add(Entry(ValueTable.qb(38), ValueTable.qb(7), ValueTable.qb(57), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(50)),
            new FeatureResult(new FeatureSettings(FeatureSet.ActiLumeScene.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26264))));
        entries.Add(Entry(ValueTable.qb(55), ValueTable.qb(7), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(33)),
            new FeatureResult(new FeatureSettings(FeatureSet.StartUpFadeTime.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26254))));
        // Same sub-capability, last location and group as the row above, but a different version
        // argument and a different settings value and script. This version-keyed pairing recurs
        // throughout the table.
        entries.Add(Entry(ValueTable.qb(55), ValueTable.qb(7), ValueTable.qb(0), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(33)),
            new FeatureResult(new FeatureSettings(FeatureSet.StartUpFadeTime.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(26298))));
        entries.Add(Entry(ValueTable.qb(22), ValueTable.qb(84), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(121), ValueTable.qb(11)),
            new FeatureResult(new FeatureSettings(FeatureSet.ActiveCooling.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26278))));
        entries.Add(Entry(ValueTable.qb(59), ValueTable.qb(7), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(119), ValueTable.qb(6)),
            new FeatureResult(new FeatureSettings(FeatureSet.Alo.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26204))));

        // Pairs with the previous row in the same way: only the version argument and the resulting
        // settings value and script change.
        entries.Add(Entry(ValueTable.qb(59), ValueTable.qb(7), ValueTable.qb(0), new BadgeGroup(ValueTable.qb(119), ValueTable.qb(6)),
            new FeatureResult(new FeatureSettings(FeatureSet.Alo.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(26078))));
        entries.Add(Entry(ValueTable.qb(5), ValueTable.qb(10), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(55), ValueTable.qb(2)),
            new FeatureResult(new FeatureSettings(FeatureSet.AloMin.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26058))));
        entries.Add(Entry(ValueTable.qb(62), ValueTable.qb(4), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(121), ValueTable.qb(4)),
            new FeatureResult(new FeatureSettings(FeatureSet.Lanralin.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26105))));
        entries.Add(Entry(ValueTable.qb(25), ValueTable.qb(52), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(127), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.LanralinMultiChannel.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26004))));
        entries.Add(Entry(ValueTable.qb(100), ValueTable.qb(4), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(170), ValueTable.qb(2)),
            new FeatureResult(new FeatureSettings(FeatureSet.Lanralin.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(25996))));
        entries.Add(Entry(ValueTable.qb(53), ValueTable.qb(15), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(6)),
            new FeatureResult(new FeatureSettings(FeatureSet.AmpDim.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26085))));

        entries.Add(Entry(ValueTable.qb(53), ValueTable.qb(11), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(6)),
            new FeatureResult(new FeatureSettings(FeatureSet.AmpDim.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(25428))));
        entries.Add(Entry(ValueTable.qb(46), ValueTable.qb(43), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(162)),
            new FeatureResult(new FeatureSettings(FeatureSet.Cct.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25411))));
        entries.Add(Entry(ValueTable.qb(98), ValueTable.qb(58), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(127), ValueTable.qb(7)),
            new FeatureResult(new FeatureSettings(FeatureSet.CctMultiChannel.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25423))));
        entries.Add(Entry(ValueTable.qb(98), ValueTable.qb(171), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(127), ValueTable.qb(7)),
            new FeatureResult(new FeatureSettings(FeatureSet.CctMultiChannel.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(25447))));
        entries.Add(Entry(ValueTable.qb(26), ValueTable.qb(54), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(10)),
            new FeatureResult(new FeatureSettings(FeatureSet.Clo.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25375))));
        // The three Clo rows here share sub-capability, last location, group and script string,
        // and differ in version. Two of them carry the same settings value, so several reported
        // versions can lead to one result.
        entries.Add(Entry(ValueTable.qb(26), ValueTable.qb(54), ValueTable.qb(0), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(10)),
            new FeatureResult(new FeatureSettings(FeatureSet.Clo.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(25375))));

        entries.Add(Entry(ValueTable.qb(26), ValueTable.qb(54), ValueTable.qb(172), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(10)),
            new FeatureResult(new FeatureSettings(FeatureSet.Clo.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25375))));
        // Same sub-capability and group as the Clo rows above, but with a different last location
        // and version, and a different script string.
        entries.Add(Entry(ValueTable.qb(26), ValueTable.qb(2), ValueTable.qb(2), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(10)),
            new FeatureResult(new FeatureSettings(FeatureSet.Clo.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26934))));
        // The CloLite rows reuse the Clo group and script but have their own sub-capability, so
        // they never collide with the Clo rows in the single-match lookup.
        entries.Add(Entry(ValueTable.qb(27), ValueTable.qb(54), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(10)),
            new FeatureResult(new FeatureSettings(FeatureSet.CloLite.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25375))));
        entries.Add(Entry(ValueTable.qb(27), ValueTable.qb(54), ValueTable.qb(0), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(10)),
            new FeatureResult(new FeatureSettings(FeatureSet.CloLite.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(25375))));
        entries.Add(Entry(ValueTable.qb(40), ValueTable.qb(173), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(127), ValueTable.qb(10)),
            new FeatureResult(new FeatureSettings(FeatureSet.CloMultiChannel.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26917))));
        // Groups built from one byte and groups built from two ints both reduce to a ushort Id,
        // and only that Id is compared. Rows using either constructor can sit side by side in the
        // table.
        entries.Add(Entry(ValueTable.qb(33), ValueTable.qb(35), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(163)),
            new FeatureResult(new FeatureSettings(FeatureSet.CodedLightInjector.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(27357))));

        entries.Add(Entry(ValueTable.qb(35), ValueTable.qb(48), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(164)),
            new FeatureResult(new FeatureSettings(FeatureSet.CodedLightPwm.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(27128))));
        entries.Add(Entry(ValueTable.qb(31), ValueTable.qb(4), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(26)),
            new FeatureResult(new FeatureSettings(FeatureSet.CodedLight.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(27118))));
        entries.Add(Entry(ValueTable.qb(31), ValueTable.qb(6), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(26)),
            new FeatureResult(new FeatureSettings(FeatureSet.CodedLight.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(27118))));
        entries.Add(Entry(ValueTable.qb(31), ValueTable.qb(43), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(26)),
            new FeatureResult(new FeatureSettings(FeatureSet.CodedLight.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(27009))));
        entries.Add(Entry(ValueTable.qb(69), ValueTable.qb(71), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(54)),
            new FeatureResult(new FeatureSettings(FeatureSet.CodedMains.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(27060))));
        entries.Add(Entry(ValueTable.qb(18), ValueTable.qb(10), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(168)),
            new FeatureResult(new FeatureSettings(FeatureSet.CodedMainsReceiver.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(27047))));

        // The ComBox and ComBoxReadOnly rows share last location, version and group. Only the
        // sub-capability tells them apart.
        entries.Add(Entry(ValueTable.qb(11), ValueTable.qb(174), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(1)),
            new FeatureResult(new FeatureSettings(FeatureSet.ComBox.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25317))));
        entries.Add(Entry(ValueTable.qb(12), ValueTable.qb(174), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(1)),
            new FeatureResult(new FeatureSettings(FeatureSet.ComBoxReadOnly.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25236))));
        // Four CorridorMode rows follow that differ only in version. All of them produce the same
        // settings value and script string.
        entries.Add(Entry(ValueTable.qb(30), ValueTable.qb(43), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(29)),
            new FeatureResult(new FeatureSettings(FeatureSet.CorridorMode.FeatureId, ValueTable.qb(14), null), ErrorMessages.py(25227))));
        entries.Add(Entry(ValueTable.qb(30), ValueTable.qb(43), ValueTable.qb(2), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(29)),
            new FeatureResult(new FeatureSettings(FeatureSet.CorridorMode.FeatureId, ValueTable.qb(14), null), ErrorMessages.py(25227))));
        entries.Add(Entry(ValueTable.qb(30), ValueTable.qb(43), ValueTable.qb(0), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(29)),
            new FeatureResult(new FeatureSettings(FeatureSet.CorridorMode.FeatureId, ValueTable.qb(14), null), ErrorMessages.py(25227))));
        entries.Add(Entry(ValueTable.qb(30), ValueTable.qb(43), ValueTable.qb(10), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(29)),
            new FeatureResult(new FeatureSettings(FeatureSet.CorridorMode.FeatureId, ValueTable.qb(14), null), ErrorMessages.py(25227))));

        // A different last location for the same sub-capability and group gives a different
        // settings value and script than the four rows above.
        entries.Add(Entry(ValueTable.qb(30), ValueTable.qb(84), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(29)),
            new FeatureResult(new FeatureSettings(FeatureSet.CorridorMode.FeatureId, ValueTable.qb(10), null), ErrorMessages.py(25955))));
        entries.Add(Entry(ValueTable.qb(63), ValueTable.qb(34), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(90)),
            new FeatureResult(new FeatureSettings(FeatureSet.Dali102.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25876))));
        entries.Add(Entry(ValueTable.qb(1), ValueTable.qb(47), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(130), ValueTable.qb(7)),
            new FeatureResult(new FeatureSettings(FeatureSet.Dali202.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25860))));
        entries.Add(Entry(ValueTable.qb(66), ValueTable.qb(10), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(128), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.DaliPowerSupply.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25908))));
        entries.Add(Entry(ValueTable.qb(106), ValueTable.qb(28), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(130), ValueTable.qb(10)),
            new FeatureResult(new FeatureSettings(FeatureSet.DiagnosticsEmergency.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25900))));
        entries.Add(Entry(ValueTable.qb(74), ValueTable.qb(165), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(121), ValueTable.qb(12)),
            new FeatureResult(new FeatureSettings(FeatureSet.DiagnosticsLed.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26313))));

        // The DiagnosticsLedSubset1 rows vary the last location and version under one group, and
        // each combination gives its own settings value and script string.
        entries.Add(Entry(ValueTable.qb(0), ValueTable.qb(26), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(70)),
            new FeatureResult(new FeatureSettings(FeatureSet.DiagnosticsLedSubset1.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26184))));
        entries.Add(Entry(ValueTable.qb(0), ValueTable.qb(26), ValueTable.qb(0), new BadgeGroup((byte)ValueTable.qb(70)),
            new FeatureResult(new FeatureSettings(FeatureSet.DiagnosticsLedSubset1.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(26214))));
        entries.Add(Entry(ValueTable.qb(0), ValueTable.qb(51), ValueTable.qb(14), new BadgeGroup((byte)ValueTable.qb(70)),
            new FeatureResult(new FeatureSettings(FeatureSet.DiagnosticsLedSubset1.FeatureId, ValueTable.qb(14), null), ErrorMessages.py(26116))));
        entries.Add(Entry(ValueTable.qb(14), ValueTable.qb(47), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(31)),
            new FeatureResult(new FeatureSettings(FeatureSet.DiagnosticsLedSubset2.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26146))));
        entries.Add(Entry(ValueTable.qb(14), ValueTable.qb(12), ValueTable.qb(0), new BadgeGroup((byte)ValueTable.qb(31)),
            new FeatureResult(new FeatureSettings(FeatureSet.DiagnosticsLedSubset2.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(26560))));
        entries.Add(Entry(ValueTable.qb(10), ValueTable.qb(152), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(41)),
            new FeatureResult(new FeatureSettings(FeatureSet.DiagnosticsLedSubset3.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26622))));

        entries.Add(Entry(ValueTable.qb(7), ValueTable.qb(12), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(42)),
            new FeatureResult(new FeatureSettings(FeatureSet.DiagnosticsLedSubset4.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26868))));
        entries.Add(Entry(ValueTable.qb(82), ValueTable.qb(34), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(129), ValueTable.qb(7)),
            new FeatureResult(new FeatureSettings(FeatureSet.DiagnosticsMotorController.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26770))));
        entries.Add(Entry(ValueTable.qb(75), ValueTable.qb(7), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(95)),
            new FeatureResult(new FeatureSettings(FeatureSet.DloDls.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26805))));
        entries.Add(Entry(ValueTable.qb(52), ValueTable.qb(47), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(16)),
            new FeatureResult(new FeatureSettings(FeatureSet.DriverAddressing.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(26788))));
        // The two DriverTemperatureProtection rows use different groups and different last
        // locations. The group Id is part of the key, so they are told apart even though they
        // share a sub-capability.
        entries.Add(Entry(ValueTable.qb(73), ValueTable.qb(85), ValueTable.qb(0), new BadgeGroup(ValueTable.qb(121), ValueTable.qb(29)),
            new FeatureResult(new FeatureSettings(FeatureSet.DriverTemperatureProtection.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26717))));
        entries.Add(Entry(ValueTable.qb(73), ValueTable.qb(6), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(18)),
            new FeatureResult(new FeatureSettings(FeatureSet.DriverTemperatureProtection.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(26721))));

        entries.Add(Entry(ValueTable.qb(15), ValueTable.qb(7), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(169)),
            new FeatureResult(new FeatureSettings(FeatureSet.DwellTime.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26629))));
        entries.Add(Entry(ValueTable.qb(28), ValueTable.qb(50), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.Dynadim.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26679))));
        entries.Add(Entry(ValueTable.qb(28), ValueTable.qb(85), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.Dynadim.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26679))));
        entries.Add(Entry(ValueTable.qb(28), ValueTable.qb(33), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.Dynadim.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(26663))));
        entries.Add(Entry(ValueTable.qb(28), ValueTable.qb(39), ValueTable.qb(0), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.Dynadim.FeatureId, ValueTable.qb(10), null), ErrorMessages.py(27095))));
        entries.Add(Entry(ValueTable.qb(71), ValueTable.qb(33), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.LumiStep.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(27079))));

        // The same sub-capability, last location and version as the row above but with a different
        // group, so the group alone decides which LumiStep result applies.
        entries.Add(Entry(ValueTable.qb(71), ValueTable.qb(33), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(38)),
            new FeatureResult(new FeatureSettings(FeatureSet.LumiStep.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(25596))));
        entries.Add(Entry(ValueTable.qb(71), ValueTable.qb(85), ValueTable.qb(0), new BadgeGroup((byte)ValueTable.qb(38)),
            new FeatureResult(new FeatureSettings(FeatureSet.LumiStep.FeatureId, ValueTable.qb(14), null), ErrorMessages.py(25581))));
        entries.Add(Entry(ValueTable.qb(84), ValueTable.qb(43), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(160)),
            new FeatureResult(new FeatureSettings(FeatureSet.Fcc.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25502))));
        entries.Add(Entry(ValueTable.qb(43), ValueTable.qb(10), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(9)),
            new FeatureResult(new FeatureSettings(FeatureSet.FieldTaskTuning.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25482))));
        entries.Add(Entry(ValueTable.qb(43), ValueTable.qb(10), ValueTable.qb(0), new BadgeGroup((byte)ValueTable.qb(9)),
            new FeatureResult(new FeatureSettings(FeatureSet.FieldTaskTuning.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25482))));
        entries.Add(Entry(ValueTable.qb(58), ValueTable.qb(29), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(119), ValueTable.qb(84)),
            new FeatureResult(new FeatureSettings(FeatureSet.Emergency.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25506))));

        entries.Add(Entry(ValueTable.qb(58), ValueTable.qb(29), ValueTable.qb(0), new BadgeGroup(ValueTable.qb(119), ValueTable.qb(84)),
            new FeatureResult(new FeatureSettings(FeatureSet.Emergency.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(26043))));
        entries.Add(Entry(ValueTable.qb(54), ValueTable.qb(10), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(85)),
            new FeatureResult(new FeatureSettings(FeatureSet.Eol.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26029))));
        entries.Add(Entry(ValueTable.qb(54), ValueTable.qb(7), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(85)),
            new FeatureResult(new FeatureSettings(FeatureSet.Eol.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(25928))));
        entries.Add(Entry(ValueTable.qb(23), ValueTable.qb(44), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(119), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.EnergyMeter.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25972))));
        entries.Add(Entry(ValueTable.qb(23), ValueTable.qb(85), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(119), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.EnergyMeter.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25972))));
        entries.Add(Entry(ValueTable.qb(23), ValueTable.qb(35), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(119), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.EnergyMeter.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(25945))));

        entries.Add(Entry(ValueTable.qb(23), ValueTable.qb(35), ValueTable.qb(0), new BadgeGroup(ValueTable.qb(119), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.EnergyMeter.FeatureId, ValueTable.qb(14), null), ErrorMessages.py(26460))));
        entries.Add(Entry(ValueTable.qb(23), ValueTable.qb(71), ValueTable.qb(10), new BadgeGroup(ValueTable.qb(119), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.EnergyMeter.FeatureId, ValueTable.qb(10), null), ErrorMessages.py(26443))));
        entries.Add(Entry(ValueTable.qb(23), ValueTable.qb(61), ValueTable.qb(10), new BadgeGroup(ValueTable.qb(119), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.EnergyMeter.FeatureId, ValueTable.qb(7), null), ErrorMessages.py(26490))));
        entries.Add(Entry(ValueTable.qb(44), ValueTable.qb(4), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(5)),
            new FeatureResult(new FeatureSettings(FeatureSet.ControlsInterfaceSelection.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26473))));
        entries.Add(Entry(ValueTable.qb(44), ValueTable.qb(43), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(5)),
            new FeatureResult(new FeatureSettings(FeatureSet.ControlsInterfaceSelection.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25355))));
        entries.Add(Entry(ValueTable.qb(44), ValueTable.qb(15), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(5)),
            new FeatureResult(new FeatureSettings(FeatureSet.ControlsInterfaceSelection.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25355))));

        entries.Add(Entry(ValueTable.qb(44), ValueTable.qb(12), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(5)),
            new FeatureResult(new FeatureSettings(FeatureSet.ControlsInterfaceSelection.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25355))));
        entries.Add(Entry(ValueTable.qb(44), ValueTable.qb(4), ValueTable.qb(0), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(5)),
            new FeatureResult(new FeatureSettings(FeatureSet.ControlsInterfaceSelection.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(25821))));
        entries.Add(Entry(ValueTable.qb(44), ValueTable.qb(4), ValueTable.qb(4), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(5)),
            new FeatureResult(new FeatureSettings(FeatureSet.ControlsInterfaceSelection.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(25821))));
        entries.Add(Entry(ValueTable.qb(61), ValueTable.qb(84), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(120), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.BurnIn.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25390))));
        entries.Add(Entry(ValueTable.qb(60), ValueTable.qb(84), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(119), ValueTable.qb(12)),
            new FeatureResult(new FeatureSettings(FeatureSet.GenericLampSelection.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25824))));
        entries.Add(Entry(ValueTable.qb(56), ValueTable.qb(47), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(119), ValueTable.qb(10)),
            new FeatureResult(new FeatureSettings(FeatureSet.WorkingHours.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25750))));

        entries.Add(Entry(ValueTable.qb(56), ValueTable.qb(47), ValueTable.qb(0), new BadgeGroup(ValueTable.qb(119), ValueTable.qb(10)),
            new FeatureResult(new FeatureSettings(FeatureSet.WorkingHours.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(25276))));
        entries.Add(Entry(ValueTable.qb(57), ValueTable.qb(43), ValueTable.qb(10), new BadgeGroup(ValueTable.qb(119), ValueTable.qb(10)),
            new FeatureResult(new FeatureSettings(FeatureSet.ResetModulesValuesCommand.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25111))));
        entries.Add(Entry(ValueTable.qb(51), ValueTable.qb(6), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(7)),
            new FeatureResult(new FeatureSettings(FeatureSet.LineSwitch.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25201))));
        entries.Add(Entry(ValueTable.qb(51), ValueTable.qb(11), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(7)),
            new FeatureResult(new FeatureSettings(FeatureSet.LineSwitch.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(25182))));
        entries.Add(Entry(ValueTable.qb(51), ValueTable.qb(12), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(7)),
            new FeatureResult(new FeatureSettings(FeatureSet.LineSwitch.FeatureId, ValueTable.qb(14), null), ErrorMessages.py(25188))));
        entries.Add(Entry(ValueTable.qb(51), ValueTable.qb(85), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(7)),
            new FeatureResult(new FeatureSettings(FeatureSet.LineSwitch.FeatureId, ValueTable.qb(10), null), ErrorMessages.py(25145))));

        entries.Add(Entry(ValueTable.qb(85), ValueTable.qb(52), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(100)),
            new FeatureResult(new FeatureSettings(FeatureSet.Lsi.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(25007))));
        entries.Add(Entry(ValueTable.qb(67), ValueTable.qb(4), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(161)),
            new FeatureResult(new FeatureSettings(FeatureSet.LumenSelection.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(24923))));
        entries.Add(Entry(ValueTable.qb(104), ValueTable.qb(29), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(131), ValueTable.qb(47)),
            new FeatureResult(new FeatureSettings(FeatureSet.Lpt.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(24946))));
        entries.Add(Entry(ValueTable.qb(70), ValueTable.qb(10), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(35)),
            new FeatureResult(new FeatureSettings(FeatureSet.MinDimLevel.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(24958))));
        entries.Add(Entry(ValueTable.qb(70), ValueTable.qb(7), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(35)),
            new FeatureResult(new FeatureSettings(FeatureSet.MinDimLevel.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(24850))));
        entries.Add(Entry(ValueTable.qb(81), ValueTable.qb(39), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(129), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.MotorControl.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(24838))));

        entries.Add(Entry(ValueTable.qb(68), ValueTable.qb(15), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(121), ValueTable.qb(29)),
            new FeatureResult(new FeatureSettings(FeatureSet.MtpIndoor.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26524))));
        entries.Add(Entry(ValueTable.qb(68), ValueTable.qb(50), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(121), ValueTable.qb(29)),
            new FeatureResult(new FeatureSettings(FeatureSet.MtpIndoor.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(26504))));
        entries.Add(Entry(ValueTable.qb(68), ValueTable.qb(52), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(121), ValueTable.qb(29)),
            new FeatureResult(new FeatureSettings(FeatureSet.MtpIndoor.FeatureId, ValueTable.qb(14), null), ErrorMessages.py(26548))));
        entries.Add(Entry(ValueTable.qb(68), ValueTable.qb(85), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(121), ValueTable.qb(29)),
            new FeatureResult(new FeatureSettings(FeatureSet.MtpIndoor.FeatureId, ValueTable.qb(10), null), ErrorMessages.py(26528))));
        entries.Add(Entry(ValueTable.qb(20), ValueTable.qb(85), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(121), ValueTable.qb(29)),
            new FeatureResult(new FeatureSettings(FeatureSet.MtpLite.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26540))));
        entries.Add(Entry(ValueTable.qb(64), ValueTable.qb(85), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(121), ValueTable.qb(29)),
            new FeatureResult(new FeatureSettings(FeatureSet.NtcOnLedSet.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26528))));

        // The OemTraceability rows below all share one sub-capability and group. They vary the
        // last location and version, and some pairs reuse a script string with different settings
        // values.
        entries.Add(Entry(ValueTable.qb(86), ValueTable.qb(74), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(5)),
            new FeatureResult(new FeatureSettings(FeatureSet.OemTraceability.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26380))));
        entries.Add(Entry(ValueTable.qb(86), ValueTable.qb(20), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(5)),
            new FeatureResult(new FeatureSettings(FeatureSet.OemTraceability.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26380))));
        entries.Add(Entry(ValueTable.qb(86), ValueTable.qb(95), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(5)),
            new FeatureResult(new FeatureSettings(FeatureSet.OemTraceability.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(26404))));
        entries.Add(Entry(ValueTable.qb(86), ValueTable.qb(156), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(5)),
            new FeatureResult(new FeatureSettings(FeatureSet.OemTraceability.FeatureId, ValueTable.qb(14), null), ErrorMessages.py(26844))));
        entries.Add(Entry(ValueTable.qb(86), ValueTable.qb(175), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(5)),
            new FeatureResult(new FeatureSettings(FeatureSet.OemTraceability.FeatureId, ValueTable.qb(10), null), ErrorMessages.py(24891))));
        entries.Add(Entry(ValueTable.qb(86), ValueTable.qb(156), ValueTable.qb(0), new BadgeGroup((byte)ValueTable.qb(5)),
            new FeatureResult(new FeatureSettings(FeatureSet.OemTraceability.FeatureId, ValueTable.qb(7), null), ErrorMessages.py(26844))));

        entries.Add(Entry(ValueTable.qb(86), ValueTable.qb(175), ValueTable.qb(0), new BadgeGroup((byte)ValueTable.qb(5)),
            new FeatureResult(new FeatureSettings(FeatureSet.OemTraceability.FeatureId, ValueTable.qb(29), null), ErrorMessages.py(24891))));
        entries.Add(Entry(ValueTable.qb(76), ValueTable.qb(7), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(92)),
            new FeatureResult(new FeatureSettings(FeatureSet.OsGlb.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25299))));
        entries.Add(Entry(ValueTable.qb(29), ValueTable.qb(10), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(17)),
            new FeatureResult(new FeatureSettings(FeatureSet.Owp.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25281))));
        entries.Add(Entry(ValueTable.qb(29), ValueTable.qb(10), ValueTable.qb(0), new BadgeGroup((byte)ValueTable.qb(17)),
            new FeatureResult(new FeatureSettings(FeatureSet.Owp.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(25281))));
        entries.Add(Entry(ValueTable.qb(29), ValueTable.qb(84), ValueTable.qb(14), new BadgeGroup((byte)ValueTable.qb(17)),
            new FeatureResult(new FeatureSettings(FeatureSet.Owp.FeatureId, ValueTable.qb(14), null), ErrorMessages.py(25293))));
        entries.Add(Entry(ValueTable.qb(29), ValueTable.qb(15), ValueTable.qb(14), new BadgeGroup((byte)ValueTable.qb(17)),
            new FeatureResult(new FeatureSettings(FeatureSet.Owp.FeatureId, ValueTable.qb(10), null), ErrorMessages.py(25337))));

        // The Owp rows from here on reuse one last location and step through several versions,
        // each giving its own settings value and script string.
        entries.Add(Entry(ValueTable.qb(29), ValueTable.qb(15), ValueTable.qb(10), new BadgeGroup((byte)ValueTable.qb(17)),
            new FeatureResult(new FeatureSettings(FeatureSet.Owp.FeatureId, ValueTable.qb(7), null), ErrorMessages.py(25132))));
        entries.Add(Entry(ValueTable.qb(29), ValueTable.qb(15), ValueTable.qb(7), new BadgeGroup((byte)ValueTable.qb(17)),
            new FeatureResult(new FeatureSettings(FeatureSet.Owp.FeatureId, ValueTable.qb(29), null), ErrorMessages.py(25560))));
        entries.Add(Entry(ValueTable.qb(48), ValueTable.qb(7), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(43)),
            new FeatureResult(new FeatureSettings(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(25540))));
        entries.Add(Entry(ValueTable.qb(48), ValueTable.qb(29), ValueTable.qb(0), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(43)),
            new FeatureResult(new FeatureSettings(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, ValueTable.qb(14), null), ErrorMessages.py(25584))));
        entries.Add(Entry(ValueTable.qb(48), ValueTable.qb(29), ValueTable.qb(14), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(43)),
            new FeatureResult(new FeatureSettings(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, ValueTable.qb(14), null), ErrorMessages.py(25584))));
        entries.Add(Entry(ValueTable.qb(48), ValueTable.qb(29), ValueTable.qb(10), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(43)),
            new FeatureResult(new FeatureSettings(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, ValueTable.qb(14), null), ErrorMessages.py(25584))));

        entries.Add(Entry(ValueTable.qb(48), ValueTable.qb(43), ValueTable.qb(10), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(43)),
            new FeatureResult(new FeatureSettings(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, ValueTable.qb(10), null), ErrorMessages.py(26946))));
        entries.Add(Entry(ValueTable.qb(48), ValueTable.qb(43), ValueTable.qb(7), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(43)),
            new FeatureResult(new FeatureSettings(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, ValueTable.qb(7), null), ErrorMessages.py(26946))));
        entries.Add(Entry(ValueTable.qb(21), ValueTable.qb(4), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(76)),
            new FeatureResult(new FeatureSettings(FeatureSet.Lcu2070.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26958))));
        entries.Add(Entry(ValueTable.qb(24), ValueTable.qb(7), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(77)),
            new FeatureResult(new FeatureSettings(FeatureSet.Lcu2071.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(27006))));
        entries.Add(Entry(ValueTable.qb(47), ValueTable.qb(75), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(104)),
            new FeatureResult(new FeatureSettings(FeatureSet.PowerBox.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26990))));
        entries.Add(Entry(ValueTable.qb(65), ValueTable.qb(84), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(120), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.QuickLampStart.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(26911))));

        entries.Add(Entry(ValueTable.qb(83), ValueTable.qb(15), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(130), ValueTable.qb(14)),
            new FeatureResult(new FeatureSettings(FeatureSet.SelfContainedEmergency.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25784))));
        entries.Add(Entry(ValueTable.qb(72), ValueTable.qb(5), ValueTable.qb(2), new BadgeGroup(ValueTable.qb(119), ValueTable.qb(7)),
            new FeatureResult(new FeatureSettings(FeatureSet.SoftwareUpdate.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25687))));
        entries.Add(Entry(ValueTable.qb(45), ValueTable.qb(29), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(166)),
            new FeatureResult(new FeatureSettings(FeatureSet.SrBridgeLoadSpecification.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25672))));
        entries.Add(Entry(ValueTable.qb(78), ValueTable.qb(10), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(165)),
            new FeatureResult(new FeatureSettings(FeatureSet.SrBridgeRelaySwitchedOutput.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25706))));
        entries.Add(Entry(ValueTable.qb(87), ValueTable.qb(16), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(167)),
            new FeatureResult(new FeatureSettings(FeatureSet.SrBridgeZtvOutput.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25614))));
        entries.Add(Entry(ValueTable.qb(50), ValueTable.qb(10), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(49)),
            new FeatureResult(new FeatureSettings(FeatureSet.SrPowerSupply.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(25640))));

        entries.Add(Entry(ValueTable.qb(50), ValueTable.qb(6), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(49)),
            new FeatureResult(new FeatureSettings(FeatureSet.SrPowerSupply.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(27384))));
        entries.Add(Entry(ValueTable.qb(77), ValueTable.qb(6), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(57), ValueTable.qb(2)),
            new FeatureResult(new FeatureSettings(FeatureSet.StepDimming.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(27374))));
        entries.Add(Entry(ValueTable.qb(49), ValueTable.qb(10), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(52)),
            new FeatureResult(new FeatureSettings(FeatureSet.TouchAndDim.FeatureId, ValueTable.qb(5), null), ErrorMessages.py(27266))));
        entries.Add(Entry(ValueTable.qb(49), ValueTable.qb(7), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(52)),
            new FeatureResult(new FeatureSettings(FeatureSet.TouchAndDim.FeatureId, ValueTable.qb(0), null), ErrorMessages.py(27318))));
        entries.Add(Entry(ValueTable.qb(49), ValueTable.qb(29), ValueTable.qb(0), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(52)),
            new FeatureResult(new FeatureSettings(FeatureSet.TouchAndDim.FeatureId, ValueTable.qb(14), null), ErrorMessages.py(27306))));

        // Every row of this table carries a non-null result. AddMatchingResults reads Feature from
        // matched rows without a null check and depends on that.
        return entries;
    }

    /// <summary>
    /// Primary occupancy/daylight layout with two rows. Both must be reported for the primary
    /// result. Rows here carry a null result because only their keys are used.
    /// </summary>
    private static List<LayoutEntry> OccupancyDaylightLayout()
    {
        var entries = new List<LayoutEntry>();

        // Identical in every argument to the first row of the fallback layout.
        entries.Add(Entry(ValueTable.qb(4), ValueTable.qb(29), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(83)), null));
        entries.Add(Entry(ValueTable.qb(6), ValueTable.qb(4), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(106)), null));

        return entries;
    }

    /// <summary>
    /// Fallback layout, checked only when the primary one is incomplete. It keeps the primary's
    /// first row and changes only the last location in the second row.
    /// </summary>
    private static List<LayoutEntry> OccupancyDaylightFallbackLayout()
    {
        var entries = new List<LayoutEntry>();

        entries.Add(Entry(ValueTable.qb(4), ValueTable.qb(29), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(83)), null));
        // Differs from the primary layout's second row only in the last-location argument. That
        // argument is what separates the two occupancy results.
        entries.Add(Entry(ValueTable.qb(6), ValueTable.qb(43), ValueTable.qb(5), new BadgeGroup((byte)ValueTable.qb(106)), null));

        return entries;
    }

    /// <summary>
    /// Four-row mode layout. All four rows share the version argument qb(57) and one group's first
    /// argument, and differ in sub-capability, last location and the group's second argument.
    /// </summary>
    private static List<LayoutEntry> ActiLumeModeLayout()
    {
        var entries = new List<LayoutEntry>();

        // Rows in presence-only layouts carry a null result. They are never read by the direct
        // pass, which only uses the main table.
        entries.Add(Entry(ValueTable.qb(37), ValueTable.qb(6), ValueTable.qb(57), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(11)), null));
        entries.Add(Entry(ValueTable.qb(34), ValueTable.qb(7), ValueTable.qb(57), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(12)), null));
        entries.Add(Entry(ValueTable.qb(32), ValueTable.qb(4), ValueTable.qb(57), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(47)), null));
        entries.Add(Entry(ValueTable.qb(39), ValueTable.qb(10), ValueTable.qb(57), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(44)), null));

        return entries;
    }

    /// <summary>
    /// Three-row general layout. Together with the alternate below, it opens the ActiLume general
    /// pass.
    /// </summary>
    private static List<LayoutEntry> ActiLumeLayout()
    {
        var entries = new List<LayoutEntry>();

        entries.Add(Entry(ValueTable.qb(41), ValueTable.qb(37), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(64)), null));
        entries.Add(Entry(ValueTable.qb(42), ValueTable.qb(48), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(21)), null));
        entries.Add(Entry(ValueTable.qb(16), ValueTable.qb(29), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(24)), null));

        return entries;
    }

    /// <summary>
    /// Same three rows as the general layout, except that the first row's version argument is
    /// qb(45) instead of qb(5). Devices reporting either version pass the general check.
    /// </summary>
    private static List<LayoutEntry> ActiLumeAlternateLayout()
    {
        var entries = new List<LayoutEntry>();

        // This version argument is the only difference from the matching row in ActiLumeLayout.
        entries.Add(Entry(ValueTable.qb(41), ValueTable.qb(37), ValueTable.qb(45), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(64)), null));
        entries.Add(Entry(ValueTable.qb(42), ValueTable.qb(48), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(21)), null));
        entries.Add(Entry(ValueTable.qb(16), ValueTable.qb(29), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(24)), null));

        return entries;
    }

    /// <summary>
    /// Single-row layout gating the scene result. It is independent of the mode and general
    /// layouts.
    /// </summary>
    private static List<LayoutEntry> ActiLumeSceneLayout()
    {
        var entries = new List<LayoutEntry>();

        entries.Add(Entry(ValueTable.qb(17), ValueTable.qb(10), ValueTable.qb(5), new BadgeGroup(ValueTable.qb(19), ValueTable.qb(75)), null));

        return entries;
    }

    /// <summary>
    /// One table row: a sub-capability, a memory bank key and the result to emit. It is immutable
    /// after construction because the setters are private. It does not override Equals, so
    /// ContainsLayout's tally compares rows by reference.
    /// </summary>
    internal class LayoutEntry
    {
        /// <summary>
        /// The result may be null. Rows in the presence-only layouts are built that way, and only
        /// main-table rows are expected to carry a result.
        /// </summary>
        internal LayoutEntry(SubCapability subCapability, MemoryBankWithVersion memoryBankWithVersion, FeatureResult featureResult)
        {
            SubCapability = subCapability;
            MemoryBank = memoryBankWithVersion;
            Feature = featureResult;
        }

        /// <summary>
        /// Compared with == against the reported sub-capability. For an enum this compares the
        /// underlying numbers.
        /// </summary>
        internal SubCapability SubCapability { get; private set; }

        /// <summary>
        /// Holds both the version pair and the group. The matching code reads each of them
        /// separately instead of calling this type's Equals.
        /// </summary>
        internal MemoryBankWithVersion MemoryBank { get; private set; }

        /// <summary>
        /// Null for every row outside the main table. Read only after a main-table match.
        /// </summary>
        internal FeatureResult Feature { get; private set; }
    }

    /// <summary>
    /// Key combining a version, built from last location and version, with a memory bank group. Its
    /// Equals compares version first and the group only if the versions are equal. The lookups in
    /// this file compare the parts directly instead.
    /// </summary>
    internal class MemoryBankWithVersion : IEquatable<MemoryBankWithVersion>
    {
        internal MemoryBankWithVersion(int lastLocation, int version, BadgeGroup memoryBankId)
        {
            // The constructor's first two arguments go into MemoryBankVersion, and the third is
            // stored as the group. The version therefore combines two of Entry's arguments, in
            // that order.
            Version = new MemoryBankVersion(lastLocation, version);
            MemoryBankId = memoryBankId;
        }

        internal MemoryBankVersion Version { get; private set; }

        internal BadgeGroup MemoryBankId { get; private set; }

        /// <summary>
        /// Compares the version pair through MemoryBankVersion's Equals, then the group through
        /// BadgeGroup's Equals, which compares Ids.
        /// </summary>
        public bool Equals(MemoryBankWithVersion other)
        {
            // A null argument returns early without touching other.Version, so no
            // NullReferenceException is raised. The result is the qb(2) comparison, the same one
            // used for a version mismatch.
            if (other == null)
            {
                return ValueTable.qb(2) != 0;
            }

            // The group is consulted only when the versions are equal. An equal group with an
            // unequal version follows the mismatch path below.
            if (Version.Equals(other.Version))
            {
                return MemoryBankId.Equals(other.MemoryBankId);
            }

            // Reached when the versions differ. It returns the same qb(2)-derived value as the
            // null branch.
            return ValueTable.qb(2) != 0;
        }
    }

    /// <summary>
    /// Memory bank group reduced to a single ushort Id. Its identity, both here and in the reported
    /// triples, is that Id alone, whichever constructor produced it.
    /// </summary>
    internal class BadgeGroup : IEquatable<BadgeGroup>
    {
        /// <summary>
        /// Set once in a constructor and never changed. Both the equality check and the
        /// reported-entry comparisons read it through Id.
        /// </summary>
        private readonly ushort _id;

        /// <summary>
        /// Single-byte form. It is used by table rows whose group is given as one byte cast from
        /// qb.
        /// </summary>
        internal BadgeGroup(byte mb)
        {
            // In C#, the byte is widened to int before shifting, so no bits are lost during the
            // shift itself. The cast to ushort then keeps only the low 16 bits, so the Id is mb
            // times two to the power of the shift, with anything above bit 15 dropped.
            _id = (ushort)(mb << ValueTable.qb(6));
        }

        /// <summary>
        /// Two-int form, used by most table rows. The Id comes entirely from CommandFactory.je.
        /// </summary>
        internal BadgeGroup(int mb, int subMb)
        {
            // Whatever je returns is stored unchanged as the Id. Two different argument pairs that
            // give the same ushort form the same group for all matching here.
            _id = CommandFactory.je(mb, subMb);
        }

        /// <summary>
        /// This is the value copied into VersionedSubCapability.MemoryBankId and compared with ==
        /// during lookups.
        /// </summary>
        internal ushort Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Two groups are equal exactly when their Ids are equal. The constructor used to build
        /// either group plays no part.
        /// </summary>
        public bool Equals(BadgeGroup other)
        {
            // A null argument returns the qb(2)-derived value without dereferencing other.
            if (other == null)
            {
                return ValueTable.qb(2) != 0;
            }

            // Ids are compared as plain ushort values. Note that this method is separate from
            // object.Equals, which the list Contains calls in this file do not use, since those
            // lists hold LayoutEntry rows.
            return Id == other.Id;
        }
    }
}
