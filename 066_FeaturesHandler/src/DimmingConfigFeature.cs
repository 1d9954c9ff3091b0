/*
 * Reads and writes a device's dimming configuration in memory bank FEATURE_MB through the base
 * class's memory-bank calls. The configuration is an enabled flag, three one-byte values (dim
 * level, NTC warn, NTC max) and a selected-resistance byte with an optional extension byte. Read
 * methods only issue requests, and the COMM_RESPONSES handlers collect the answers in private
 * fields before storing a row. Write methods place their writes between UnlockMemoryBank and
 * LockMemoryBank. The _hasMtpExtend flag, set by the resistance read or write, decides whether
 * NTC_EXTEND_ADDR is touched and when the resistance row is stored.
 */
using FeatureGenerics.Scripts;
using CommLayer;
using System;
using static Utility.FeatureSet;
using System.Collections.Generic;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeDefaults;


internal class DimmingConfigFeature : MtpOutdoorFeature
{
    internal const string ScriptId = nameof(DimmingConfigFeature);

    private const ushort FEATURE_MB = 52074;
    private const byte ENABLED_ADDR = 26;
    private const byte NTC_WARN_ADDR = 27;
    private const byte NTC_MAX_ADDR = 28;
    private const byte DIMLEVEL_ADDR = 29;
    private const byte SELECTED_RESISTANCE_ADDR = 32;
    private const byte NTC_EXTEND_ADDR = 34;

    /// <summary>
    /// How a stored dim level turns back into a percentage: the inverse of the step it is written in.
    /// </summary>
    private static class Device
    {
        internal static class DimmingCurve
        {
            internal const double DimLevelPercentageConstant = 1 / GeneralLANRALIN.OWP_PWM_fraction_step;
        }
    }

    private const byte NTC_EXTEND_LIGHT_ENGINE_VALUE = 10;

    private int _dimStart, _dimStop, _highTempPerc, _selectedResistance;
    private bool _hasMtpExtend;


    internal DimmingConfigFeature(CommLayer.ICommunicationManager commManager) : base(commManager)
    {

    }
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort>{FEATURE_MB};
    }
    protected override void ReadValuesCore(NetworkLayout.NetworkNode node)
    {
        // The requests go out in this order so that NTC_MAX_ADDR, whose handler stores the row, is
        // requested last.
        ReadMemoryBank(FEATURE_MB, DIMLEVEL_ADDR, 1, HandleValuesMessage, node);
        ReadMemoryBank(FEATURE_MB, NTC_WARN_ADDR, 1, HandleValuesMessage, node);
        ReadMemoryBank(FEATURE_MB, NTC_MAX_ADDR, 1, HandleValuesMessage, node);
    }
    protected override void ReadEnabledCore(NetworkLayout.NetworkNode node)
    {
        ReadMemoryBank(FEATURE_MB, ENABLED_ADDR, 1, HandleEnabledMessage, node);
    }
    protected override void ReadSelectedResistanceCore(bool hasMtpExtend, NetworkLayout.NetworkNode node)
    {
        // HandleSelectedResistanceMessage reads this flag to decide whether to store on the
        // resistance byte or wait for the extension byte.
        _hasMtpExtend = hasMtpExtend;
        
        ReadMemoryBank(FEATURE_MB, SELECTED_RESISTANCE_ADDR, 1, HandleSelectedResistanceMessage, node);
        if (_hasMtpExtend)
        {
            ReadMemoryBank(FEATURE_MB, NTC_EXTEND_ADDR, 1, HandleSelectedResistanceMessage, node);
        }
        
    }
    protected override void WriteValuesCore(int highTempPerc, int dimStart, int dimStop, NetworkLayout.NetworkNode node)
    {
        UnlockMemoryBank(FEATURE_MB, node);
        // Each value goes out as one byte, and the cast keeps only the low eight bits, so 300
        // would be written as 44.
        WriteMemoryBank(FEATURE_MB, NTC_WARN_ADDR, new byte[1] { (byte)dimStart }, node);
        WriteMemoryBank(FEATURE_MB, NTC_MAX_ADDR, new byte[1] { (byte)dimStop }, node);
        WriteMemoryBank(FEATURE_MB, DIMLEVEL_ADDR, new byte[1] { (byte)highTempPerc }, node);
        LockMemoryBank(FEATURE_MB, node);
    }
    protected override void WriteEnabledCore(bool enabled, NetworkLayout.NetworkNode node )
    {
        UnlockMemoryBank(FEATURE_MB, node);
        WriteMemoryBank(FEATURE_MB, ENABLED_ADDR, new byte[]{Convert.ToByte(enabled)}, node );
        LockMemoryBank(FEATURE_MB, node);
    }

    protected override void WriteSelectedResistanceCore(int selectedResistance, bool hasMtpExtend, NetworkLayout.NetworkNode node)
    {
        _hasMtpExtend = hasMtpExtend;

        byte ntcExtend = 0;

        // The light-temperature-table option is not stored as itself. It is written as the default
        // resistance byte plus the marker 55 in the extension byte. Any other option is written as
        // its own value with extension 0.
        if (selectedResistance == (int)ActiLumeGeneralDaliZentevikDefaults_1_0.SelectableResistanceOptions.LightTemperatureTableEnabled)
        {
            ntcExtend = 55;
        }

        byte ntcMax = (byte)selectedResistance;
        
        if (selectedResistance == (int)ActiLumeGeneralDaliZentevikDefaults_1_0.SelectableResistanceOptions.LightTemperatureTableEnabled)
        {
            ntcMax = (byte)ActiLumeGeneralDaliZentevikDefaults_1_0.ACTILUME_PH8704_MTP_EXTEND_DEFAULT_RESISTANCE;
        }

        UnlockMemoryBank(FEATURE_MB, node);
        WriteMemoryBank(FEATURE_MB, SELECTED_RESISTANCE_ADDR, new byte[]{ntcMax}, node);
        // Without MTP extend, only the resistance byte is written, so the table option reads back
        // as the plain default resistance.
        if (_hasMtpExtend)
        {
            WriteMemoryBank(FEATURE_MB, NTC_EXTEND_ADDR, new byte[]{ntcExtend}, node);
        }
        LockMemoryBank(FEATURE_MB, node);
    }
    #region COMM_RESPONSES

    protected override void HandleValuesMessage(CommLayerInterface.CommunicationMessage message)
    {
        switch (message.Addr)
        {
            case DIMLEVEL_ADDR:
                // Dividing by the constant, which is 1 over the PWM fraction step, equals
                // multiplying the raw byte by that step. The result is then rounded to a whole
                // percentage.
                _highTempPerc = (int)Math.Round(message.Data[0] / Device.DimmingCurve.DimLevelPercentageConstant);
                break;
            case NTC_WARN_ADDR:
                _dimStart = message.Data[0];
                break;
            // This response completes the row using whatever _highTempPerc and _dimStart hold when
            // it is handled.
            case NTC_MAX_ADDR:
                _dimStop = message.Data[0];
                //parse value and invoke Action
                StoreValuesRow(_highTempPerc, _dimStart, _dimStop );
                break;
        }
    }

    protected override void HandleEnabledMessage(CommLayerInterface.CommunicationMessage message)
    {
        // Convert.ToBoolean treats any nonzero byte as enabled.
        StoreEnabledRow(Convert.ToBoolean(message.Data[0]));
    }
    protected override void HandleSelectedResistanceMessage(CommLayerInterface.CommunicationMessage message)
    {
        switch (message.Addr)
        {
            case SELECTED_RESISTANCE_ADDR:
                _selectedResistance = message.Data[0];
                // With no extension byte to follow, this is the only response, so the row is
                // stored now. Otherwise storing waits for NTC_EXTEND_ADDR.
                if (!_hasMtpExtend)
                {
                    StoreSelectedResistanceRow(_selectedResistance);
                }
                break;
            case NTC_EXTEND_ADDR:
                int ntcExtend = message.Data[0];
                // This reverses the mapping in WriteSelectedResistanceCore. Only the marker 55
                // together with the default resistance reports the table option; a marker with any
                // other resistance keeps the raw value.
                if (ntcExtend == 55 && _selectedResistance == ActiLumeGeneralDaliZentevikDefaults_1_0.ACTILUME_PH8704_MTP_EXTEND_DEFAULT_RESISTANCE)
                    _selectedResistance = (int)ActiLumeGeneralDaliZentevikDefaults_1_0.SelectableResistanceOptions.LightTemperatureTableEnabled;

                //parse value and invoke Action
                StoreSelectedResistanceRow(_selectedResistance);
                break;
        }
    }
    #endregion
}
