using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureOemTraceability;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Utility;

/// <summary>
/// This class defines the conversion rules for converting from a featureVersion to another
/// </summary>
class OemTraceabilityConverter : IFeatureConversion
{
    #region Constants
    private const bool USE_DEVICE_UID_DEFAULT = false;
    private const int MIN_VERSION = 1;
    private const int MAX_VERSION = 6;
    #endregion

    #region IFeatureConversion Methods
    /// <summary>
    /// Checks if conversion is possible without any data loss
    /// </summary>
    /// <param name="data">The data to convert</param>
    /// <param name="targetVersion">The version to convert to</param>
    /// <returns>Whether or not the conversion can be done</returns>
    public bool ConversionPossible(FeatureData data, int targetVersion)
    {
        bool versionsSupported = CheckVersionsSupported(data, targetVersion);

        // A downgrade is judged by CheckDowngrade alone, so the supported-range check computed
        // above does not apply to it.
        if (data.FeatureVersion > targetVersion)
            return CheckDowngrade(data, targetVersion);

        // Alternate to UseDeviceUID is refused because the upgrade steps only move forward from
        // the alternate version, to the codec version.
        if (data.FeatureVersion == (int)OemTraceabilityVersion.AlternateOemTraceabilityVersion && targetVersion == (int)OemTraceabilityVersion.UseDeviceUID)
            return false;

        // Equal versions pass, so converting to the current version is allowed when it lies within
        // MIN_VERSION to MAX_VERSION.
        return versionsSupported && targetVersion >= data.FeatureVersion;
    }

    /// <summary>
    /// Convert data to a featureVersion (oldest to newest)
    /// </summary>
    /// <param name="data">The data to convert</param>
    /// <param name="targetVersion">The version to convert to</param>
    /// <param name="warnings">An output list of warnings if any</param>
    public void ConvertData(FeatureData data, int targetVersion, List<string> warnings)
    {
        // This field conversion runs before the version steps, while the version still reads as
        // the label version, because the upgrade steps change that number.
        if (data.FeatureVersion == (int)OemTraceabilityVersion.OemLabelVersion && targetVersion > (int)OemTraceabilityVersion.OemLabelVersion)
            UpgradeVersionStubTo_OemTraceability_Version(data);

        // If we are upgrading the version of the feature then make sure we do all intermediate upgrades
        if (data.FeatureVersion < targetVersion)
            UpgradeVersion(data, targetVersion);

        // Checked after the upgrade; a data set raised past the target by the upgrade steps could
        // then reach this downgrade.
        if (data.FeatureVersion > targetVersion)
            DowngradeVersion(data, targetVersion);

    }
    #endregion

    #region Upgrade Methods
    /// <summary>
    /// Check if both the current version of a data set and the target version are supported versions
    /// </summary>
    /// <param name="data">The data set to check</param>
    /// <param name="targetVersion">The targetVersion</param>
    /// <returns>True if both versions are supported</returns>
    private static bool CheckVersionsSupported(FeatureData data, int targetVersion)
    {
        // Both ends of the range are inclusive: versions 1 through 6 are valid.
        if (data.FeatureVersion < MIN_VERSION || data.FeatureVersion > MAX_VERSION)
            return false;

        if (targetVersion < MIN_VERSION)
            return false;

        return targetVersion <= MAX_VERSION;
    }

    /// <summary>
    /// Upgrade a data set to a more recent version
    /// </summary>
    /// <param name="data">The data set to upgrade</param>
    /// <param name="targetVersion">The version to upgrade to</param>
    private static void UpgradeVersion(FeatureData data, int targetVersion)
    {
        // The order matters: each step reads the version left by the one before it, so a single
        // pass walks through consecutive versions. Reordering them would skip steps.
        UpgradeVersionStub(data, targetVersion);
        UpgradeVersionFrom_OemTraceabilityVersion(data, targetVersion);
        UpgradeVersionFrom_ExtendedOemTraceabilityVersion(data, targetVersion);
        UpgradeVersionFrom_AlternateOemTraceabilityVersion(data, targetVersion);
        UpgradeVersionFrom_UseDeviceUIDVersion(data, targetVersion);
    }

    /// <summary>
    /// Occurs before any upgrade step for feature version
    /// </summary>
    /// <param name="data">The data set to upgrade</param>
    /// <param name="targetVersion">The targetVersion</param>
    private static void UpgradeVersionStub(FeatureData data, int targetVersion)
    {
        if (data.FeatureVersion == (int)OemTraceabilityVersion.OemLabelVersion)
        {
            if (targetVersion > (int)OemTraceabilityVersion.OemLabelVersion)
            {
                UpgradeVersionTo_OemTraceabilityVersion(data);
            }
        }
    }

    /// <summary>
    /// Upgrade a data set from version "Oem Traceability" to the next version if the target is newer
    /// </summary>
    /// <param name="data">The data set to upgrade</param>
    /// <param name="targetVersion">The targetVersion</param>
    private static void UpgradeVersionFrom_OemTraceabilityVersion(FeatureData data, int targetVersion)
    {
        if (data.FeatureVersion == (int)OemTraceabilityVersion.OemTraceabilityVersion && targetVersion > (int)OemTraceabilityVersion.OemTraceabilityVersion)
            UpgradeVersionTo_ExtendedOemTraceabilityVersion(data);
    }

    /// <summary>
    /// Upgrade a data set from the extended version either to the "Use Device UID" version or to the alternate version
    /// </summary>
    /// <param name="data">The data set to upgrade</param>
    /// <param name="targetVersion">The targetVersion</param>
    private static void UpgradeVersionFrom_ExtendedOemTraceabilityVersion(FeatureData data, int targetVersion)
    {
        if (data.FeatureVersion == (int)OemTraceabilityVersion.ExtendedOemTraceabilityVersion && targetVersion == (int)OemTraceabilityVersion.UseDeviceUID)
            UpgradeVersionTo_UseDeviceUID(data);

        // Extended goes to Alternate when Alternate is the target, or when the target lies beyond
        // UseDeviceUID, so reaching the codec version goes through Alternate and not through
        // UseDeviceUID.
        if (data.FeatureVersion == (int)OemTraceabilityVersion.ExtendedOemTraceabilityVersion
            && (targetVersion == (int)OemTraceabilityVersion.AlternateOemTraceabilityVersion || targetVersion > (int)OemTraceabilityVersion.UseDeviceUID))
            UpgradeVersionTo_AlternateOemTraceabilityVersion(data);
    }

    /// <summary>
    /// Upgrade a data set from the alternate version to version "Oem Label Codec" if the target is newer
    /// </summary>
    /// <param name="data">The data set to upgrade</param>
    /// <param name="targetVersion">The targetVersion</param>
    private static void UpgradeVersionFrom_AlternateOemTraceabilityVersion(FeatureData data, int targetVersion)
    {
        // Alternate has no UseDeviceUid field, so this path adds it on the way to the codec
        // version.
        if (data.FeatureVersion == (int)OemTraceabilityVersion.AlternateOemTraceabilityVersion && targetVersion > (int)OemTraceabilityVersion.UseDeviceUID)
            UpgradeVersionTo_OemLabelCodecVersionWithDeviceUid(data);
    }

    /// <summary>
    /// Upgrade a data set from version "Use Device UID" to version "Oem Label Codec" if the target is newer
    /// </summary>
    /// <param name="data">The data set to upgrade</param>
    /// <param name="targetVersion">The targetVersion</param>
    private static void UpgradeVersionFrom_UseDeviceUIDVersion(FeatureData data, int targetVersion)
    {
        // UseDeviceUID already holds the field, so only the version number changes here.
        if (data.FeatureVersion == (int)OemTraceabilityVersion.UseDeviceUID && targetVersion > (int)OemTraceabilityVersion.UseDeviceUID)
            UpgradeVersionTo_OemLabelCodecVersion(data);
    }

    /// <summary>
    /// Upgrade a data set from version: "Oem Label" to version "Oem Traceability"
    /// </summary>
    /// <param name="data">The data set to upgrade</param>
    private static void UpgradeVersionTo_OemTraceabilityVersion(FeatureData data)
    {
        data.FeatureVersion = (int)OemTraceabilityVersion.OemTraceabilityVersion;
    }

    /// <summary>
    /// Upgrade a data set from version "Oem Traceability" to the extended version
    /// </summary>
    /// <param name="data">The data set to upgrade</param>
    private static void UpgradeVersionTo_ExtendedOemTraceabilityVersion(FeatureData data)
    {
        data.FeatureVersion = (int)OemTraceabilityVersion.ExtendedOemTraceabilityVersion;
    }

    /// <summary>
    /// Upgrade a data set from the extended version to the alternate version
    /// </summary>
    /// <param name="data">The data set to upgrade</param>
    private static void UpgradeVersionTo_AlternateOemTraceabilityVersion(FeatureData data)
    {
        data.FeatureVersion = (int)OemTraceabilityVersion.AlternateOemTraceabilityVersion;
    }

    /// <summary>
    /// Convert the fields of an "Oem Label" data set to their "Oem Traceability" format
    /// </summary>
    /// <param name="data">The data set to upgrade</param>
    private static void UpgradeVersionStubTo_OemTraceability_Version(FeatureData data)
    {
        // The product code is rewritten as a string and left-padded to a fixed length; the
        // identification number is converted to a string without padding.
        AddOemTraceabilityFieldIfItDoNotExist(data, typeof(long), FeatureSet.OemTraceability.OemGtin);
        AddOemTraceabilityFieldIfItDoNotExist(data, typeof(ulong), FeatureSet.OemTraceability.OemIdentificationNumber);
    }

    /// <summary>
    /// Only a field with one or more columns whose first column has the given numeric type is
    /// replaced; a missing field, an empty one, or one already converted to string is left as it
    /// is, so calling this twice is harmless.
    /// </summary>
    private static void AddOemTraceabilityFieldIfItDoNotExist(FeatureData featureData, Type dataType, string fieldName)
    {
        var oemGtinField = featureData.ItemData[fieldName];
        if (oemGtinField?.Data?.Columns.Any() != true || oemGtinField.Data.Columns[0].Type != dataType.FullName)
            return;

        // Only the first row is read, so the table must hold at least one row; more rows are
        // dropped.
        var value = oemGtinField.FeatureData.Rows[0][fieldName].ToString();
        featureData.ItemData.Remove(fieldName);
        // Example: with a pad length of 14, the value 123 becomes the 14-character string with 11
        // pad chars followed by 123. A value longer than that length is left unchanged.
        if (fieldName == FeatureSet.OemTraceability.OemGtin)
            value = value.PadLeft(FeatureSet.OemTraceability.OemGtinLength, FeatureSet.OemTraceability.OemGtinPadChar);

        DataTable featureDataTable = new DataTable(fieldName);
        featureDataTable.Columns.Add(fieldName, typeof(string));
        featureDataTable.Rows.Add(value);
        FeatureItemData featureItem = new FeatureItemData { ItemName = fieldName, FeatureData = featureDataTable };
        featureData.ItemData.Add(featureItem.ItemName, featureItem);
    }

    /// <summary>
    /// Upgrade a data set from the extended version to version "Use Device UTD Text Box"
    /// </summary>
    /// <param name="data">The data set to upgrade</param>
    private static void UpgradeVersionTo_UseDeviceUID(FeatureData data)
    {
        data.FeatureVersion = (int)OemTraceabilityVersion.UseDeviceUID;
        AddUseDeviceUidField(data);
    }

    /// <summary>
    /// Upgrade a data set from the alternate version to version "Oem Label Codec"
    /// </summary>
    /// <param name="data">The data set to upgrade</param>
    private static void UpgradeVersionTo_OemLabelCodecVersionWithDeviceUid(FeatureData data)
    {
        data.FeatureVersion = (int)OemTraceabilityVersion.OemLabelCodecVersion;
        AddUseDeviceUidField(data);
    }

    /// <summary>
    /// Upgrade a data set from version: "Use Device UTD Text Box" to version "Oem Label Codec"
    /// </summary>
    /// <param name="data">The data set to upgrade</param>
    private static void UpgradeVersionTo_OemLabelCodecVersion(FeatureData data)
    {
        data.FeatureVersion = (int)OemTraceabilityVersion.OemLabelCodecVersion;
    }

    /// <summary>
    /// Add the "Use Device UID" field with its default value if it is not there yet
    /// </summary>
    /// <param name="data">The data set to add the field to</param>
    private static void AddUseDeviceUidField(FeatureData data)
    {
        // An existing UseDeviceUid entry and its value are kept, so running the upgrade again does
        // not reset it.
        if (data.ItemData.ContainsKey(FeatureSet.OemTraceability.UseDeviceUid))
            return;

        DataTable useDeviceUidTable = new DataTable(FeatureSet.OemTraceability.UseDeviceUid);
        useDeviceUidTable.Columns.Add(FeatureSet.OemTraceability.UseDeviceUid, typeof(bool));
        // New entries start as false, which CheckDowngrade later reads as a value that can be
        // dropped without loss.
        useDeviceUidTable.Rows.Add(USE_DEVICE_UID_DEFAULT);
        FeatureItemData useDeviceUidItem = new FeatureItemData { ItemName = FeatureSet.OemTraceability.UseDeviceUid, FeatureData = useDeviceUidTable };
        data.ItemData.Add(useDeviceUidItem.ItemName, useDeviceUidItem);
    }
    #endregion

    #region Downgrade Methods
    /// <summary>
    /// Check if a data set can be changed from its current version to the older version indicated
    /// </summary>
    /// <param name="data">The data set to check</param>
    /// <param name="targetVersion">The targetVersion</param>
    /// <returns>True if the downgrade loses no data</returns>
    private static bool CheckDowngrade(FeatureData data, int targetVersion)
    {
        // Removing the field loses nothing only while it is false, so the downgrade is allowed
        // only in that case.
        if (data.FeatureVersion == (int)OemTraceabilityVersion.UseDeviceUID && targetVersion == (int)OemTraceabilityVersion.ExtendedOemTraceabilityVersion)
        {
            FeatureItemData useDeviceUidItem = data.ItemData[FeatureSet.OemTraceability.UseDeviceUid];
            // Assumes the field exists with a bool in its first row; a missing entry or a DBNull
            // value makes this throw rather than return false.
            bool useDeviceUid = (bool)useDeviceUidItem.FeatureData.Rows[0][FeatureSet.OemTraceability.UseDeviceUid];
            return !useDeviceUid;
        }

        if (data.FeatureVersion == (int)OemTraceabilityVersion.OemLabelCodecVersion && targetVersion == (int)OemTraceabilityVersion.AlternateOemTraceabilityVersion)
        {
            FeatureItemData useDeviceUidItem = data.ItemData[FeatureSet.OemTraceability.UseDeviceUid];
            bool useDeviceUid = (bool)useDeviceUidItem.FeatureData.Rows[0][FeatureSet.OemTraceability.UseDeviceUid];
            return !useDeviceUid;
        }

        // Only these two single-step downgrades are permitted; every other downgrade is refused.
        return false;
    }

    /// <summary>
    /// Downgrade a data set to an older version
    /// </summary>
    /// <param name="data">The data set to downgrade</param>
    /// <param name="targetVersion">The version to downgrade to</param>
    private static void DowngradeVersion(FeatureData data, int targetVersion)
    {
        // Each downgrade goes back exactly one step, which matches the two cases CheckDowngrade
        // accepts; other targets leave the data unchanged.
        if (data.FeatureVersion == (int)OemTraceabilityVersion.OemLabelCodecVersion && targetVersion == (int)OemTraceabilityVersion.AlternateOemTraceabilityVersion)
            DowngradeVersionFrom_OemLabelCodecVersion(data);

        if (data.FeatureVersion == (int)OemTraceabilityVersion.UseDeviceUID && targetVersion == (int)OemTraceabilityVersion.ExtendedOemTraceabilityVersion)
            DowngradeVersionFrom_UseDeviceUIDVersion(data);
    }

    /// <summary>
    /// Downgrade a data set from the "Use Device UID" version to the extended version
    /// </summary>
    /// <param name="data">The data set to downgrade</param>
    private static void DowngradeVersionFrom_UseDeviceUIDVersion(FeatureData data)
    {
        data.FeatureVersion = (int)OemTraceabilityVersion.ExtendedOemTraceabilityVersion;
        data.ItemData.Remove(FeatureSet.OemTraceability.UseDeviceUid);
    }

    /// <summary>
    /// Downgrade a data set from the latest version to the alternate version
    /// </summary>
    /// <param name="data">The data to downgrade</param>
    private static void DowngradeVersionFrom_OemLabelCodecVersion(FeatureData data)
    {
        data.FeatureVersion = (int)OemTraceabilityVersion.AlternateOemTraceabilityVersion;
        data.ItemData.Remove(FeatureSet.OemTraceability.UseDeviceUid);
    }
    #endregion
}
