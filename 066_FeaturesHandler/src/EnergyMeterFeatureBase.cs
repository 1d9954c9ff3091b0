/*
 * Base for energy-meter features. The constructor registers an empty DataTable under
 * EnergyMeter.Values in FeatureData. RequestValues empties that table and queues
 * ReadValuesFromDevice as a read action for the node. Subclasses supply the device read and the
 * response handler.
 */
using FeatureGenerics.Scripts;
using CommLayer;
using CommLayerInterface;
using System;
using static Utility.FeatureSet;
using Utility.Types;
using System.Data;

internal abstract class EnergyMeterFeatureBase : FeatureScript
{
    protected EnergyMeterFeatureBase(CommLayer.ICommunicationManager commManager, CancellationToken cancellationToken = null) : base(commManager, cancellationToken)
    {
        DataTable dataTable = new DataTable(EnergyMeter.Values);
        FeatureData.Add(EnergyMeter.Values, dataTable);
        // The three UnitFor columns are sbyte, and every other column is ulong.
        dataTable.Columns.Add(EnergyMeter.ActiveEnergy, typeof(ulong));
        dataTable.Columns.Add(EnergyMeter.ActiveEnergyResettable, typeof(ulong));
        dataTable.Columns.Add(EnergyMeter.UnitForPower, typeof(sbyte));
        dataTable.Columns.Add(EnergyMeter.ActivePower, typeof(ulong));
        dataTable.Columns.Add(EnergyMeter.UnitForEnergy, typeof(sbyte));
        dataTable.Columns.Add(EnergyMeter.UnitForEnergyResettable, typeof(sbyte));
        dataTable.Columns.Add(EnergyMeter.ApparentEnergy, typeof(ulong));
        dataTable.Columns.Add(EnergyMeter.ApparentEnergyResettable, typeof(ulong));
        dataTable.Columns.Add(EnergyMeter.ApparentPower, typeof(ulong));
        dataTable.Columns.Add(EnergyMeter.ActiveEnergyLoadside, typeof(ulong));
        dataTable.Columns.Add(EnergyMeter.ActiveEnergyLoadsideResettable, typeof(ulong));
        dataTable.Columns.Add(EnergyMeter.ActivePowerLoadside, typeof(ulong));
    }
    #region READ_COMMANDS

    public void RequestValues(NetworkLayout.NetworkNode node)
    {
        // Clearing first removes rows left by an earlier request, so the queued read's results are
        // not mixed with old ones.
        FeatureData[EnergyMeter.Values].Clear();
        QueueAction((Action)(() => ReadValuesFromDevice(node)), EnergyMeter.Values, ReadWriteStatus.Read, node);
    }
    #endregion
    #region HANDLE_COMMUNCATION_IN_SUBCLASSES
    protected abstract void ReadValuesFromDevice(NetworkLayout.NetworkNode node);
    protected abstract void HandleValuesResponse(CommLayerInterface.CommunicationMessage message);
    #endregion
}
