/*
 * Reads and writes a line-switch feature on a network node: a pair of high/low levels and a
 * minimum dim level, each kept in its own DataTable in FeatureData. Each public entry point clears
 * its table and queues its network work through QueueAction. A level read issues three memory-bank
 * reads whose replies share one handler; that handler stores active and inactive levels in fields
 * and adds the table row only when the polarity reply arrives, so it relies on that reply coming
 * last. Writes are converted here and sent to the device by the subclass's ApplyLevels.
 */
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using FeatureLineSwitch;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Data;
using Utility.Types;

internal abstract class LineSwitchScript : FeatureScript
{
    #region Constants

    private const ushort LINESWITCHMB = 0x6405;
    private const byte ACTIVE_LEVEL = 0x04;
    private const byte INACTIVE_LEVEL = 0x06;
    private const byte POLARITY = 0x08;
    private const byte MIN_DIMLEVEL_COMMAND = 0x9a;
    private const ushort PRODUCT_PROPERTIES_MB = 0x6432;
    private const byte MIN_DIM_LEVEL_ADDR = 0x41;

    #endregion

    #region Fields

    /// <summary>
    /// Hold partial results between the separate memory-bank replies until the polarity reply
    /// completes a row.
    /// </summary>
    private int _activeLevel;
    private int _inactiveLevel;
    private int _polarity;

    #endregion

    #region Public Constructors

    protected LineSwitchScript(ICommunicationManager commManager) : base(commManager)
    {
        DataTable minDimLevelDataTable = new DataTable(Utility.FeatureSet.LineSwitch.MinDimLevel);
        DataTable lineSwitchValuesTable = new DataTable(Utility.FeatureSet.LineSwitch.Values);
        lineSwitchValuesTable.Columns.Add(Utility.FeatureSet.LineSwitch.HighVreg, typeof(int));
        lineSwitchValuesTable.Columns.Add(Utility.FeatureSet.LineSwitch.LowVreg, typeof(int));

        FeatureData.Add(Utility.FeatureSet.LineSwitch.Values, lineSwitchValuesTable);
        FeatureData.Add(Utility.FeatureSet.LineSwitch.MinDimLevel, minDimLevelDataTable);
        // Single int column for the minimum dim level, added after the table is registered in
        // FeatureData.
        minDimLevelDataTable.Columns.Add(Utility.FeatureSet.LineSwitch.MinDimLevel, typeof(int));
    }

    #endregion

    #region Public Methods

    internal void RefreshState(NetworkNode node)
    {
        //Clear the data table before reading it
        FeatureData[Utility.FeatureSet.LineSwitch.Values].Clear();
        QueueAction(() => ReadNetwork(node), Utility.FeatureSet.LineSwitch.Values, ReadWriteStatus.Read, node);
    }

    internal void SetVoltageLevels(int highVoltLevel, int lowVoltLevel, NetworkNode node)
    {
        //Clear the data table before writing it
        FeatureData[Utility.FeatureSet.LineSwitch.Values].Clear();

        // Both levels must lie in 0–255 inclusive; an out-of-range value throws before anything is
        // queued, though the values table has already been cleared.
        if (highVoltLevel > 255 || highVoltLevel < 0)
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                Utility.FeatureSet.LineSwitch.HighVreg, Utility.FeatureSet.LineSwitch.Values));
        }

        if (lowVoltLevel > 255 || lowVoltLevel < 0)
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                Utility.FeatureSet.LineSwitch.LowVreg, Utility.FeatureSet.LineSwitch.Values));
        }

        // Scaling by 255 keeps the maximum, 255 * 255 = 65025, within the two bytes read back
        // later.
        int value1 = highVoltLevel * 255;
        int value2 = lowVoltLevel * 255;
        // For example, high 200 and low 50 give 51000 and 12750, so polarity is 1, active is 51000
        // and inactive is 12750. Equal levels give polarity 0.
        int polarity = value1 > value2 ? 1 : 0;
        int activeLevel = polarity == 1 ? value1 : value2;
        int inactiveLevel = polarity == 1 ? value2 : value1;
        QueueAction(() => ApplyLevels(activeLevel, inactiveLevel, polarity, node),
            Utility.FeatureSet.LineSwitch.Values, ReadWriteStatus.Write, node);
    }

    internal void ReadMinDimLevel(NetworkNode node)
    {
        FeatureData[Utility.FeatureSet.LineSwitch.MinDimLevel].Clear();
        QueueAction(() => ReadMinDimCommand(node), Utility.FeatureSet.LineSwitch.MinDimLevel, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Virtual so a subclass can read the minimum dim level some other way.
    /// </summary>
    protected virtual void ReadMinDimCommand(NetworkNode node)
    {
        ReadCommand(MIN_DIMLEVEL_COMMAND, message => ReadMinDimLevelNetwork(message, node), node);
    }

    protected void AddMinDimRow(int minDimLevel)
    {
        FeatureData[Utility.FeatureSet.LineSwitch.MinDimLevel].Rows.Add(minDimLevel);
    }

    private void AddValuesToDataTable(int activeLevel, int inactiveLevel, int polarity)
    {
        // Maps back to the HighVreg, LowVreg column order: with polarity 1 the active level is the
        // high one, otherwise the inactive level is.
        if (polarity == 1)
        {
            FeatureData[Utility.FeatureSet.LineSwitch.Values].Rows.Add(activeLevel, inactiveLevel);
        }
        else
        {
            FeatureData[Utility.FeatureSet.LineSwitch.Values].Rows.Add(inactiveLevel, activeLevel);
        }
    }

    #endregion

    #region Private Methods

    private void ReadValuesResponse(CommunicationMessage message)
    {
        if (message.Addr == ACTIVE_LEVEL)
        {
            // Big-endian two-byte value divided by 255, undoing the write scaling: 51000 / 255
            // gives 200.
            _activeLevel = (message.Data[0] * 256 + message.Data[1]) / 255;
            return;
        }

        if (message.Addr == INACTIVE_LEVEL)
        {
            _inactiveLevel = (message.Data[0] * 256 + message.Data[1]) / 255;
            return;
        }

        if (message.Addr == POLARITY)
        {
            _polarity = message.Data[0];
            AddValuesToDataTable(_activeLevel, _inactiveLevel, _polarity);
        }
    }

    private void ReadNetwork(NetworkNode node)
    {
        ReadMemoryBank(LINESWITCHMB, ACTIVE_LEVEL, 0x02, ReadValuesResponse, node);
        ReadMemoryBank(LINESWITCHMB, INACTIVE_LEVEL, 0x02, ReadValuesResponse, node);
        ReadMemoryBank(LINESWITCHMB, POLARITY, 0x01, ReadValuesResponse, node);
    }

    private void ReadMinDimLevelNetwork(CommunicationMessage message, NetworkNode node)
    {
        // A reply is accepted when it succeeded or is not of Received type; only Received data is
        // converted with ArcPowerToLightLevel, other data is stored as the raw byte.
        if (message.Result == Result.Ok || message.Type != MessageType.Received)
        {
            int value = message.Data[0];

            value = message.Type == MessageType.Received ? Utility.Dali.ArcPowerToLightLevel(value) : value;

            AddMinDimRow(value);
        }
        else
        {
            // A failed received reply falls back to reading the product-properties memory bank,
            // added to the existing sub-queue. Its reply returns through this same handler.
            SetReadWriteStatus(true);
            QueueActionsToExistingSubQueue(new List<Action>() { () => ReadMinDimLevelNetwork(node) },
                Utility.FeatureSet.LineSwitch.MinDimLevel,
                ReadWriteStatus.Read,
                node);
        }
    }

    private void ReadMinDimLevelNetwork(NetworkNode node)
    {
        ReadMemoryBank(PRODUCT_PROPERTIES_MB, MIN_DIM_LEVEL_ADDR, 0x01, message => ReadMinDimLevelNetwork(message, node), node);
    }

    #endregion

    #region Abstract Methods

    /// <summary>
    /// Receives the scaled values and polarity computed in SetVoltageLevels and writes them to the
    /// node.
    /// </summary>
    protected abstract void ApplyLevels(int activeLevel, int inactiveLevel, int polarity, NetworkNode node);

    #endregion
}
