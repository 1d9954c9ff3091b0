using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

/// <summary>
/// Base of the scripts that read the ComBox identification: one row of five strings in the
/// DeviceInfo table.
/// </summary>
internal abstract class DeviceInfoScriptBase : FeatureScript
{
    protected DeviceInfoScriptBase(ICommunicationManager commManager) : base(commManager)
    {
        var dataTable = new DataTable(FeatureSet.ComBoxReadOnly.DeviceInfo);
        dataTable.Columns.Add(FeatureSet.ComBoxReadOnly.CtcId, typeof(string));
        dataTable.Columns.Add(FeatureSet.ComBoxReadOnly.CommercialDesignation10Nc, typeof(string));
        dataTable.Columns.Add(FeatureSet.ComBoxReadOnly.CommercialDesignationLlc, typeof(string));
        dataTable.Columns.Add(FeatureSet.ComBoxReadOnly.ModemHwSwVersion, typeof(string));
        dataTable.Columns.Add(FeatureSet.ComBoxReadOnly.SwVersion, typeof(string));
        FeatureData.Add(FeatureSet.ComBoxReadOnly.DeviceInfo, dataTable);
    }

    internal void QueueDeviceInfoRead(NetworkNode node)
    {
        FeatureData[FeatureSet.ComBoxReadOnly.DeviceInfo].Clear();
        QueueAction(() => ReadFeatureInternal(node), FeatureSet.ComBoxReadOnly.DeviceInfo, ReadWriteStatus.Read, node);
    }

    protected abstract void ReadFeatureInternal(NetworkNode node);

    /// <summary>
    /// Values are added by position, in the column order of the constructor.
    /// </summary>
    protected void AddDeviceInfoRow(string ctcId, string commercialDesignation10Nc, string commercialDesignationLlc, string modemHwSwVersion, string swVersion)
    {
        FeatureData[FeatureSet.ComBoxReadOnly.DeviceInfo].Rows.Add(ctcId, commercialDesignation10Nc, commercialDesignationLlc, modemHwSwVersion, swVersion);
    }
}
