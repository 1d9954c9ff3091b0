/*
 * Adds reads of two one-byte unit fields from memory bank 51203, on top of the actual power and
 * energy counter reads it inherits. Offset 21 holds the consumed-total unit and offset 22 the
 * consumed unit. Each field has its own signed-byte table: a queue method clears that table and
 * queues the read, and the reply callback reinterprets the byte as signed and appends it as a row.
 */
using CommLayer;
using CommLayerInterface;
using FeaturesHandler.Activity;
using FeaturesHandler.Export.Feature;
using FeaturesHandler.FileHandler;
using FeaturesHandler.ViewModel;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeDefaults;
using NetworkLayout;
using System;
using System.Data;
using Utility;

internal class UnitOfEnergyFeature : ActualPowerConsumptionVariant
{
    internal const string ScriptId = nameof(UnitOfEnergyFeature);

    private const ushort GENERIC_ZENTEVIK_CONTROLS_DC = 51203;
    private const byte UNIT_OF_ENERGY_CONSUMED_TOTAL_OFFSET = 21;
    private const byte UNIT_OF_ENERGY_CONSUMED_TOTAL_LENGTH = 1;
    private const byte UNIT_OF_ENERGY_CONSUMED_OFFSET = 22;
    private const byte UNIT_OF_ENERGY_CONSUMED_LENGTH = 1;

    public UnitOfEnergyFeature(ICommunicationManager commManager) : base(commManager)
    {
        /// Unit of Energy Consumed Total
        DataTable receivedUnitOfEnergyConsumedTotalState = new DataTable(FeatureSet.EnergyMeter.UnitOfEnergyConsumedTotal);
        // These tables are added after the base constructors have created the energy counter and
        // actual power tables, so one instance holds all five.
        receivedUnitOfEnergyConsumedTotalState.Columns.Add(FeatureSet.EnergyMeter.UnitOfEnergyConsumedTotal, typeof(SByte));
        this.FeatureData.Add(FeatureSet.EnergyMeter.UnitOfEnergyConsumedTotal, receivedUnitOfEnergyConsumedTotalState);

        /// Unit of Energy Consumed
        DataTable receivedUnitOfEnergyConsumedState = new DataTable(FeatureSet.EnergyMeter.UnitOfEnergyConsumed);
        receivedUnitOfEnergyConsumedState.Columns.Add(FeatureSet.EnergyMeter.UnitOfEnergyConsumed, typeof(SByte));
        this.FeatureData.Add(FeatureSet.EnergyMeter.UnitOfEnergyConsumed, receivedUnitOfEnergyConsumedState);
    }

    internal void QueueUnitOfEnergyRead(NetworkNode node)
    {
        // The consumed-unit table is emptied before queueing, so a finished read leaves exactly
        // the newest reply's row.
        this.FeatureData[FeatureSet.EnergyMeter.UnitOfEnergyConsumed].Clear();
        QueueAction(() => this.ReadUnitOfEnergyConsumed(node),
                    FeatureSet.EnergyMeter.UnitOfEnergyConsumed,
                    CommLayerInterface.ReadWriteStatus.Read, node);
    }

    internal void QueueUnitOfEnergyTotalRead(NetworkNode node)
    {
        this.FeatureData[FeatureSet.EnergyMeter.UnitOfEnergyConsumedTotal].Clear();
        QueueAction(() => this.ReadUnitOfEnergyConsumedTotal(node),
                    FeatureSet.EnergyMeter.UnitOfEnergyConsumedTotal,
                    CommLayerInterface.ReadWriteStatus.Read, node);
    }

    protected virtual void ReadUnitOfEnergyConsumedTotal(NetworkNode node)
    {
        // Only one byte is requested, and the callback uses only Data[0].
        this.ReadMemoryBank(GENERIC_ZENTEVIK_CONTROLS_DC, UNIT_OF_ENERGY_CONSUMED_TOTAL_OFFSET,
            UNIT_OF_ENERGY_CONSUMED_TOTAL_LENGTH, this.OnUnitOfEnergyTotalReceived, node);
    }

    protected virtual void ReadUnitOfEnergyConsumed(NetworkNode node)
    {
        this.ReadMemoryBank(GENERIC_ZENTEVIK_CONTROLS_DC, UNIT_OF_ENERGY_CONSUMED_OFFSET,
            UNIT_OF_ENERGY_CONSUMED_LENGTH, this.OnUnitOfEnergyReceived, node);
    }

    protected virtual void OnUnitOfEnergyTotalReceived(CommunicationMessage message)
    {
        // The unchecked cast keeps the bit pattern even under checked arithmetic, so 0xFF becomes
        // -1 and 0x80 becomes -128.
        var unitOfEnergyConsumedTotalValue = unchecked((sbyte)message.Data[0]);

        this.AddUnitOfEnergyConsumedTotalRow(unitOfEnergyConsumedTotalValue);
    }

    protected virtual void OnUnitOfEnergyReceived(CommunicationMessage message)
    {
        // This uses the same signed reinterpretation as the total unit: 0x02 stays 2 and 0xFE
        // becomes -2.
        var unitOfEnergyConsumedValue = unchecked((sbyte)message.Data[0]);
       
        this.AddUnitOfEnergyConsumedRow(unitOfEnergyConsumedValue);
    }

    protected void AddUnitOfEnergyConsumedRow(sbyte unitOfEnergyConsumed)
    {
        // The sbyte matches the SByte column type given to this table in the constructor.
        this.FeatureData[FeatureSet.EnergyMeter.UnitOfEnergyConsumed]
            .Rows.Add(unitOfEnergyConsumed);
    }

    protected void AddUnitOfEnergyConsumedTotalRow(sbyte unitOfEnergyConsumedTotal)
    {
        this.FeatureData[FeatureSet.EnergyMeter.UnitOfEnergyConsumedTotal]
            .Rows.Add(unitOfEnergyConsumedTotal);
    }
}
