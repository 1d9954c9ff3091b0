/*
 * Reads a device's actual power consumption from memory bank 51203 and stores it in its own
 * one-column table, next to the energy counter tables it inherits. The field is two bytes at
 * offset 19. A caller queues the read, the queued action issues the memory-bank read, and the
 * reply callback decodes the bytes and appends a row.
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

internal class ActualPowerConsumptionFeature : EnergyConsumedFeature
{
    internal const string ScriptId = nameof(ActualPowerConsumptionFeature);

    private const ushort GENERIC_ZENTEVIK_CONTROLS_DC = 51203;
    private const byte ACTUAL_POWER_CONSUMPTION_OFFSET = 19;
    private const byte ACTUAL_POWER_CONSUMPTION_LENGHT = 2;

    public ActualPowerConsumptionFeature(ICommunicationManager commManager) : base(commManager)
    {
        /// Actual Power Consumption
        DataTable receivedPowerMeterState = new DataTable(FeatureSet.EnergyMeter.ActualPowerConsumption);
        receivedPowerMeterState.Columns.Add(FeatureSet.EnergyMeter.ActualPowerConsumption, typeof(UInt64));
        this.FeatureData.Add(FeatureSet.EnergyMeter.ActualPowerConsumption, receivedPowerMeterState);
    }

    internal void QueueActualPowerConsumptionRead(NetworkNode node)
    {
        // Clearing first means that once the queued read completes, the table holds only the row
        // from the newest reply.
        this.FeatureData[FeatureSet.EnergyMeter.ActualPowerConsumption].Clear();
        QueueAction(() => this.ReadActualPowerConsumption(node),
                    FeatureSet.EnergyMeter.ActualPowerConsumption,
                    CommLayerInterface.ReadWriteStatus.Read, node);
    }

    protected virtual void ReadActualPowerConsumption(NetworkNode node)
    {
        this.ReadMemoryBank(GENERIC_ZENTEVIK_CONTROLS_DC, ACTUAL_POWER_CONSUMPTION_OFFSET,
            ACTUAL_POWER_CONSUMPTION_LENGHT, this.OnActualPowerConsumptionReceived, node);
    }

    protected virtual void OnActualPowerConsumptionReceived(CommunicationMessage message)
    {
        // The two bytes are big-endian: Data {0x01, 0x2C} gives 256 + 44 = 300, so the value
        // always lies in 0..65535.
        int realtimePowerConsumption = (message.Data[0] << 8) + message.Data[1];
       
        this.AddActualPowerConsumptionRow(realtimePowerConsumption);
    }

    protected void AddActualPowerConsumptionRow(int actualPowerConsumption)
    {
        this.FeatureData[FeatureSet.EnergyMeter.ActualPowerConsumption]
            .Rows.Add(actualPowerConsumption);
    }
}
