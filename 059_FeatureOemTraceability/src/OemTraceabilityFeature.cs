using CommLayerInterface;
using Utility;
using CommLayer;
using FeatureGenerics.Scripts;
using NetworkLayout;
using System.Data;
using System.Linq;

/// <summary>
/// Base for tag scripts that read and write the OEM traceability fields; subclasses supply the
/// memory bank and the per-field read and write logic.
/// </summary>
internal abstract class OemTraceabilityFeature : FeatureScript
{
    protected const ushort FEATURE_MB = 256;
    /// <summary>
    /// Additional info is read starting at this address within the feature memory bank.
    /// </summary>
    protected const byte ADD_INFO_START_ADDR = 19;

    protected abstract byte MemoryBank { get; }

    /// <summary>
    /// One single-column table is created per field, and the Refresh and Set methods look tables up
    /// by these same keys, so each key must be registered here.
    /// </summary>
    protected OemTraceabilityFeature(ICommunicationManager commManager) : base(commManager)
    {
        FeatureData.Add(FeatureSet.OemTraceability.FormatIdentifier, new DataTable(FeatureSet.OemTraceability.FormatIdentifier));
        FeatureData[FeatureSet.OemTraceability.FormatIdentifier].Columns.Add(FeatureSet.OemTraceability.FormatIdentifier, typeof(ushort));

        FeatureData.Add(FeatureSet.OemTraceability.OemGtin, new DataTable(FeatureSet.OemTraceability.OemGtin));
        FeatureData[FeatureSet.OemTraceability.OemGtin].Columns.Add(FeatureSet.OemTraceability.OemGtin, typeof(string));

        FeatureData.Add(FeatureSet.OemTraceability.OemIdentificationNumber, new DataTable(FeatureSet.OemTraceability.OemIdentificationNumber));
        FeatureData[FeatureSet.OemTraceability.OemIdentificationNumber].Columns.Add(FeatureSet.OemTraceability.OemIdentificationNumber, typeof(string));

        FeatureData.Add(FeatureSet.OemTraceability.UseDeviceUid, new DataTable(FeatureSet.OemTraceability.UseDeviceUid));
        FeatureData[FeatureSet.OemTraceability.UseDeviceUid].Columns.Add(FeatureSet.OemTraceability.UseDeviceUid, typeof(bool));

        FeatureData.Add(FeatureSet.OemTraceability.AdditionalInfo, new DataTable(FeatureSet.OemTraceability.AdditionalInfo));
        FeatureData[FeatureSet.OemTraceability.AdditionalInfo].Columns.Add(FeatureSet.OemTraceability.AdditionalInfo, typeof(byte[]));
    }

    /// <summary>
    /// Reads the OEM GTIN value from tag.
    /// </summary>
    /// <param name="node">The node.</param>
    internal void RefreshGtin(NetworkNode node)
    {
        // Old rows are cleared before the read is queued so a failed read leaves no stale value
        // behind.
        FeatureData[FeatureSet.OemTraceability.OemGtin].Clear();
        QueueAction(() => ReadGtin(node), FeatureSet.OemTraceability.OemGtin, ReadWriteStatus.READ, node);
    }

    /// <summary>
    /// Writes the OEM GTIN value to tag.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="node">The node.</param>
    internal void SetGtin(string value, NetworkNode node)
    {
        QueueAction(() => WriteOemGtinValueToTag_Implementation(value, node), FeatureSet.OemTraceability.OemGtin, ReadWriteStatus.WRITE, node);
    }

    /// <summary>
    /// Reads the General Fields OEM ID Number value from tag.
    /// </summary>
    /// <param name="node">The node.</param>
    internal void RefreshIdentificationNumber(NetworkNode node)
    {
        FeatureData[FeatureSet.OemTraceability.OemIdentificationNumber].Clear();
        QueueAction(() => ReadIdentificationNumber(node), FeatureSet.OemTraceability.OemIdentificationNumber, ReadWriteStatus.READ, node);
    }

    /// <summary>
    /// Writes the General Fields OEM ID Number value to tag.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="node">The node.</param>
    internal void SetIdentificationNumber(string value, NetworkNode node)
    {
        QueueAction(() => WriteIdentificationNumber(value, node), FeatureSet.OemTraceability.OemIdentificationNumber, ReadWriteStatus.WRITE, node);
    }

    /// <summary>
    /// Reads the format value from tag.
    /// </summary>
    /// <param name="node">The node.</param>
    internal void RefreshFormatIdentifier(NetworkNode node)
    {
        FeatureData[FeatureSet.OemTraceability.FormatIdentifier].Clear();
        QueueAction(() => ReadFormatValueFromTag_Implementation(node), FeatureSet.OemTraceability.FormatIdentifier, ReadWriteStatus.READ, node);
    }

    /// <summary>
    /// Writes the format value to tag.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="node">The node.</param>
    internal void SetFormatIdentifier(ushort value, NetworkNode node)
    {
        QueueAction(() => WriteFormatIdentifier(value, node), FeatureSet.OemTraceability.FormatIdentifier, ReadWriteStatus.WRITE, node);
    }

    /// <summary>
    /// Reads the OEM additional info from tag.
    /// </summary>
    /// <param name="node">The node.</param>
    internal void RefreshAdditionalInfo(NetworkNode node)
    {
        FeatureData[FeatureSet.OemTraceability.AdditionalInfo].Clear();
        QueueAction(() => ReadAdditionalInfo(node), FeatureSet.OemTraceability.AdditionalInfo, ReadWriteStatus.READ, node);
    }

    /// <summary>
    /// Writes the OEM additional info to tag.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="node">The node.</param>
    internal void SetAdditionalInfo(byte[] value, NetworkNode node)
    {
        QueueAction(() => WriteOemAdditionalInfoToTag_Implementation(value, node), FeatureSet.OemTraceability.AdditionalInfo, ReadWriteStatus.WRITE, node);
    }

    protected abstract void ReadGtin(NetworkNode node);

    protected abstract void WriteOemGtinValueToTag_Implementation(string value, NetworkNode node);

    protected abstract void ReadIdentificationNumber(NetworkNode node);

    protected abstract void WriteIdentificationNumber(string value, NetworkNode node);

    protected void ReadAdditionalInfo(NetworkNode node)
    {
        // Each message returned by the memory bank read is passed to AppendAdditionalInfo, which
        // adds it as a row.
        ReadMemoryBank(FEATURE_MB, ADD_INFO_START_ADDR, MemoryBank, AppendAdditionalInfo, node);
    }

    protected abstract void ReadFormatValueFromTag_Implementation(NetworkNode node);

    protected abstract void WriteFormatIdentifier(ushort value, NetworkNode node);

    protected abstract void WriteOemAdditionalInfoToTag_Implementation(byte[] value, NetworkNode node);

    /// <summary>
    /// Adds the message payload as a new row; a read that returns several messages therefore leaves
    /// several rows in the table.
    /// </summary>
    protected void AppendAdditionalInfo(CommunicationMessage message)
    {
        FeatureData[FeatureSet.OemTraceability.AdditionalInfo].Rows.Add(message.Data);
    }
}
