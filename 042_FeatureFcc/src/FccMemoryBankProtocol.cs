/*
 * Reads and writes single-byte FCC test settings in the FCC test-mode memory bank of a network
 * node, with each setting at its own address. Each read handler and each write stores its byte in
 * a local cache before the display row is added or the node is written. The cache therefore holds
 * the last value seen or sent for five settings. ReadCrcValue turns those cached bytes into a
 * checksum and writes it to the CRC address, so it reflects only what this instance has read or
 * written. Every write goes through WriteToFlash, which wraps it in an unlock and a lock of the
 * bank.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using FeatureFcc;
using NetworkLayout;
using Utility;
using System.Linq;


internal class FccMemoryBankProtocol : FccFeatureScript
{
    /// <summary>
    /// Cache of the last known byte per setting, keyed by 0x05 (enabled), 0x02 (test id), 0x09
    /// (Zigbee channel), 0x0A (TX power) and 0x0B (light level). Its values are the checksum input.
    /// </summary>
    private readonly Dictionary<byte, byte> _writeValuesForCrcCalculation;

    public FccMemoryBankProtocol(ICommunicationManager commManager) : base(commManager)
    {
        // All five keys exist from the start with value 0. The indexer assignments elsewhere only
        // overwrite them, and ReadCrcValue always passes five bytes, with untouched settings
        // counting as 0.
        _writeValuesForCrcCalculation = new Dictionary<byte, byte>()
        {
            {0x05, 0},
            {0x02, 0},
            {0x09, 0},
            {0x0A, 0},
            {0x0B, 0}
        };
    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { FccViewModelData.FMB_FCC_TEST_MODE };
    }

    #region Readings

    protected override void ReadEnabled(NetworkNode node)
    {
        ReadMemoryBank(FccViewModelData.FMB_FCC_TEST_MODE, FccDisplayContext.ADDR_WRITE_LIGHT_SENSOR_TYPE, 1,
            HandleEnabledResponse, node);
    }

    protected override void HandleEnabledResponse(CommunicationMessage message)
    {
        _writeValuesForCrcCalculation[0x05] = message.Data[0];
        // The raw byte is cached unchanged, but the row shows enabled only for exactly 1. For
        // example, 2 is cached as 2 yet shown as disabled.
        AddEnabledRow(message.Data[0] == 1);
    }

    protected override void WriteEnabled(bool enabledFcc, NetworkNode node)
    {
        // true maps to 1 and false to 0, matching the value HandleEnabledResponse treats as
        // enabled.
        var lightLevelBasedCalibration = Convert.ToByte(enabledFcc ? 1 : 0);
        _writeValuesForCrcCalculation[0x05] = lightLevelBasedCalibration;
        WriteToFlash(node, FccDisplayContext.ADDR_WRITE_LIGHT_SENSOR_TYPE, lightLevelBasedCalibration);
    }

    protected override void ReadTestId(NetworkNode node)
    {
        ReadMemoryBank(FccViewModelData.FMB_FCC_TEST_MODE, FccDisplayContext.ADDR_WRITE_FCC_ID, 1,
            HandleTestIdResponse, node);
    }

    protected override void HandleTestIdResponse(CommunicationMessage message)
    {
        _writeValuesForCrcCalculation[0x02] = message.Data[0];
        AddTestIdRow(message.Data[0]);
    }

    protected override void WriteTestId(byte fccTestId, NetworkNode node)
    {
        _writeValuesForCrcCalculation[0x02] = fccTestId;
        WriteToFlash(node, FccDisplayContext.ADDR_WRITE_FCC_ID, fccTestId);
    }
    protected override void ReadZigbeeChannel(NetworkNode node)
    {
        ReadMemoryBank(FccViewModelData.FMB_FCC_TEST_MODE, FccDisplayContext.ADDR_WRITE_ZIGBEE_CHANNEL, 1,
            HandleZigbeeChannelResponse, node);
    }

    protected override void HandleZigbeeChannelResponse(CommunicationMessage message)
    {
        _writeValuesForCrcCalculation[0x09] = message.Data[0];
        AddZigbeeChannelRow(message.Data[0]);
    }

    protected override void WriteZigbeeChannel(byte zigbeeChannel, NetworkNode node)
    {
        _writeValuesForCrcCalculation[0x09] = zigbeeChannel;
        WriteToFlash(node, FccDisplayContext.ADDR_WRITE_ZIGBEE_CHANNEL, zigbeeChannel);
    }

    protected override void ReadTxPower(NetworkNode node)
    {
        ReadMemoryBank(FccViewModelData.FMB_FCC_TEST_MODE, FccDisplayContext.ADDR_WRITE_ZIGBEE_TX_POWER, 1, HandleTxPowerResponse, node);
    }

    protected override void HandleTxPowerResponse(CommunicationMessage message)
    {
        _writeValuesForCrcCalculation[0x0A] = message.Data[0];
        AddTxPowerRow(message.Data[0]);
    }

    protected override void WriteTxPower(byte txPower, NetworkNode node)
    {
        _writeValuesForCrcCalculation[0x0A] = txPower;
        WriteToFlash(node, FccDisplayContext.ADDR_WRITE_ZIGBEE_TX_POWER, txPower);
    }
    protected override void ReadLightLevel(NetworkNode node)
    {
        ReadMemoryBank(FccViewModelData.FMB_FCC_TEST_MODE, FccDisplayContext.ADDR_WRITE_LIGHT_LEVEL, 1, HandleLightLevelResponse, node);
    }

    protected override void HandleLightLevelResponse(CommunicationMessage message)
    {
        _writeValuesForCrcCalculation[0x0B] = message.Data[0];
        AddLightLevelRow(message.Data[0]);
    }

    protected override void WriteLightLevel(byte lightLevel, NetworkNode node)
    {
        _writeValuesForCrcCalculation[0x0B] = lightLevel;
        WriteToFlash(node, FccDisplayContext.ADDR_WRITE_LIGHT_LEVEL, lightLevel);
    }
    protected override void ReadCrcStatus(NetworkNode node)
    {
        ReadMemoryBank(FccViewModelData.FMB_FCC_TEST_MODE, FccDisplayContext.ADDR_WRITE_CRC, 1, HandleCrcResponse, node);
    }

    protected override void HandleCrcResponse(CommunicationMessage message)
    {
        // The CRC byte read back is only displayed and not cached, so it never feeds the checksum
        // written by ReadCrcValue.
        AddCrcRow(message.Data[0]);
    }

    protected override void ReadCrcValue(NetworkNode node)
    {
        // Nothing is read from the node here. The five cached bytes are checksummed and the result
        // is written to the CRC address. Read or write the settings first so the cache matches the
        // node.
        var crc = Calculation.CalculateCheckSum(_writeValuesForCrcCalculation.Values.ToArray());
        WriteToFlash(node, FccDisplayContext.ADDR_WRITE_CRC, crc);
    }

    #endregion

    #region Writings
    /// <summary>
    /// The bank is unlocked, the single byte is written at the given address, and the bank is
    /// locked again. This leaves the bank locked after each call, and a multi-setting update costs
    /// one unlock and lock pair per byte.
    /// </summary>
    private void WriteToFlash(NetworkNode node, byte addressToWriteTo, byte valueToWrite)
    {
        UnlockMemoryBank(FccViewModelData.FMB_FCC_TEST_MODE, node);
        WriteMemoryBank(FccViewModelData.FMB_FCC_TEST_MODE, addressToWriteTo, new byte[] { valueToWrite }, node);
        LockMemoryBank(FccViewModelData.FMB_FCC_TEST_MODE, node);
    }
    #endregion
}
