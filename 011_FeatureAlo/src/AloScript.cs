/*
 * Base for ALO device scripts: it owns one result table per item and queues read and write actions
 * that subclasses carry out. Each call clears the matching table, then queues the subclass's
 * device method with the item name, read or write status and node. Subclasses fill the tables
 * through AddEnabledRow and AddValueRow.
 */
using System;
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;
using Utility.Types;

internal abstract class AloScript : FeatureScript
{
    protected AloScript(ICommunicationManager commManager) : base(commManager, null)
    {
        //Defining data tables for sending data
        DataTable enabledTable = new DataTable(FeatureSet.Alo.FeatureId);
        enabledTable.Columns.Add(FeatureSet.Alo.Enabled, typeof(bool));
        FeatureData.Add(FeatureSet.Alo.Enabled, enabledTable);

        DataTable configurationTable = new DataTable(FeatureSet.Alo.FeatureId);
        configurationTable.Columns.Add(FeatureSet.Alo.Value, typeof(int));
        FeatureData.Add(FeatureSet.Alo.Value, configurationTable);
    }

    protected abstract void ProcessValueMessage(CommunicationMessage message);

    protected abstract void ProcessEnabledMessage(CommunicationMessage message);

    protected abstract void ReadEnabledFromDevice(NetworkNode node);
    internal void ReadEnabled(NetworkNode node)
    {
        // Clearing before queueing drops rows from an earlier read, so whoever reads row 0 sees
        // only this read's result.
        FeatureData[FeatureSet.Alo.Enabled].Clear();

        QueueAction(() => ReadEnabledFromDevice(node), FeatureSet.Alo.Enabled, ReadWriteStatus.Read, node);
    }

    internal void WriteConfiguration(bool enabled, int value, NetworkNode node)
    {
        // The 0–3 range is fixed here whatever limits the view model carries; for example 4 throws
        // before the table is cleared or anything is queued.
        if (value < 0 || value > 3)
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "ALO Value", "0-3"));

        FeatureData[FeatureSet.Alo.Value].Clear();

        QueueAction(() => WriteConfigurationToDevice(enabled, value, node), FeatureSet.Alo.Value, ReadWriteStatus.Write, node);
    }

    protected abstract void WriteConfigurationToDevice(bool enabled, int value, NetworkNode node);

    protected void AddEnabledRow(bool enabled)
    {
        FeatureData[FeatureSet.Alo.Enabled].Rows.Add(enabled);
    }

    protected void AddValueRow(int value)
    {
        FeatureData[FeatureSet.Alo.Value].Rows.Add(value);
    }

    protected abstract void ReadValueFromDevice(NetworkNode node);
    internal void ReadValue(NetworkNode node)
    {
        FeatureData[FeatureSet.Alo.Value].Clear();

        QueueAction(() => ReadValueFromDevice(node), FeatureSet.Alo.Value, ReadWriteStatus.Read, node);
    }        
}
