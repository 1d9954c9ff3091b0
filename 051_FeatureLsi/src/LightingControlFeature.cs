using CommLayerInterface;
using FeatureGenerics;
using NetworkLayout;
using System;
using System.Collections.Generic;

/// <summary>
/// Reads and writes the dimming module settings of one device, each at its own address in a single
/// memory bank. Every setter checks the range first, then unlocks, writes and relocks the bank.
/// Every reader hands its bytes to a matching handler that stores and displays the value.
/// </summary>
class LightingControlFeature : LightingSettingsScript
{
    // The last value each reply gave.
    private bool _enabled;
    private int _mode;
    private int _activeDimLevel;
    private int _inactiveDimLevel;
    private int _polarity;
    private int _fadeOnTime;
    private int _holdOffDelay;
    private int _fadeOffTime;
    private int _switchOffDelay;
    private bool _enableOutputOff;

    public LightingControlFeature(CommLayer.ICommunicationManager commManager) : base(commManager) { }

    /// <summary>
    /// Every read and write in this class targets only this one bank, so the list has a single
    /// entry.
    /// </summary>
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { (ushort)ConstantTable.fh(11) };
    }

    protected override void OnEnabledReset(NetworkNode node)
    {
        // Reads one byte, matching the single byte OnEnabledSet stores at the same address.
        ReadMemoryBank((ushort)ConstantTable.fh(11), (byte)ConstantTable.fh(5), 1, HandleEnabledMessage, node);
    }

    /// <summary>
    /// Write to the memory bank.
    /// The memory bank is unlocked before and locked after writing.
    /// </summary>
    /// <param name="enabled">True for LSI module enabled and false for LSI module disabled.</param>
    /// <param name="node">Node in the network layout corresponding to the device.</param>
    protected override void OnEnabledSet(bool enabled, NetworkNode node)
    {
        // Only 0x01 or 0x00 is written, but the reader accepts any nonzero byte as enabled.
        byte enabledValue = (enabled ? (byte)0x01 : (byte)0x00);
        ushort bank = (ushort)ConstantTable.fh(11);
        byte address = (byte)ConstantTable.fh(5);

        // Output enabled value indicating if the LSI module is enabled.
        // 0x00: LSI module disabled
        // 0x01: LSI module enabled
        UnlockMemoryBank(bank, node);
        // The write sits between unlock and lock, so the bank is only writable for this one call.
        WriteMemoryBank(bank, address, new byte[1] { enabledValue }, node);
        // Relocking straight after the write keeps later stray writes from changing the bank.
        LockMemoryBank(bank, node);
    }

    /// <summary>
    /// Received data from the memory bank.
    /// </summary>
    /// <param name="message">Received message.</param>
    protected override void HandleEnabledMessage(CommunicationMessage message)
    {
        // Any nonzero byte counts as enabled, not just 0x01.
        _enabled = (message.Data[0] > 0 ? true : false);
        AddEnabledRow(_enabled);
    }

    protected override void OnModeReset(NetworkNode node)
    {
        ReadMemoryBank((ushort)ConstantTable.fh(11), (byte)ConstantTable.fh(6), 1, HandleModeMessage, node);
    }

    /// <summary>
    /// Write to the memory bank.
    /// The memory bank is unlocked before and locked after writing.
    /// </summary>
    /// <param name="mode">LSI mode.</param>
    /// <param name="node">Node in the network layout corresponding to the device.</param>
    protected override void OnModeSet(int mode, NetworkNode node)
    {
        ushort bank = (ushort)ConstantTable.fh(11);
        byte address = (byte)ConstantTable.fh(6);

        // The range check runs before the bank is unlocked, so a rejected value leaves the bank
        // untouched and locked.
        if (mode > ConstantTable.fh(12)) throw new ArgumentException(string.Format(
            FeatureGenericStrings.Script_FeatureValueNotWithinRange, "mode", "between 0 and 12"));
        byte modeValue = (byte)mode;

        // Output mode indicating the LSI mode.
        UnlockMemoryBank(bank, node);
        WriteMemoryBank(bank, address, new byte[1] { modeValue }, node);
        LockMemoryBank(bank, node);
    }

    /// <summary>
    /// Received data from the memory bank.
    /// </summary>
    /// <param name="message">Received message.</param>
    protected override void HandleModeMessage(CommunicationMessage message)
    {
        _mode = message.Data[0];
        AddModeRow(_mode);
    }

    protected override void OnActiveDimLevelReset(NetworkNode node)
    {
        // Reads two bytes because the dim level is stored high byte first across two addresses.
        ReadMemoryBank((ushort)ConstantTable.fh(11), (byte)ConstantTable.fh(7), 2, HandleActiveDimLevelMessage, node);
    }

    /// <summary>
    /// Write to the memory bank.
    /// The memory bank is unlocked before and locked after writing.
    /// </summary>
    /// <param name="activeDimLevel">Decimal dimming value.</param>
    /// <param name="node">Node in the network layout corresponding to the device.</param>
    protected override void OnActiveDimLevelSet(int activeDimLevel, NetworkNode node)
    {
        ushort bank = (ushort)ConstantTable.fh(11);
        byte address = (byte)ConstantTable.fh(7);

        // The check must come before the byte split, because the split would silently drop any
        // bits above two bytes.
        if (activeDimLevel < ConstantTable.jk(1) || activeDimLevel > ConstantTable.fh(13)) throw new ArgumentException(string.Format(
            FeatureGenericStrings.Script_FeatureValueNotWithinRange, "activeDimLevel", string.Format("between 0 and {0}", ConstantTable.fh(13))));

        byte[] value = new byte[2];
        // The high byte goes first. The receive handler shifts Data[0] back up by the same amount,
        // so the two orders must stay matched.
        value[0] = (byte)((activeDimLevel >> ConstantTable.fh(9)) & ConstantTable.fh(12));
        // The low byte comes from masking off everything above the lowest byte.
        value[1] = (byte)(activeDimLevel & ConstantTable.fh(12));

        UnlockMemoryBank(bank, node);
        WriteMemoryBank(bank, address, value, node);
        LockMemoryBank(bank, node);
    }

    /// <summary>
    /// Received data from the memory bank.
    /// </summary>
    /// <param name="message">Received message.</param>
    protected override void HandleActiveDimLevelMessage(CommunicationMessage message)
    {
        // Rebuilds the value as (high byte shifted up) plus the low byte. This mirrors the split
        // in OnActiveDimLevelSet and assumes the reply holds at least two bytes.
        _activeDimLevel = (message.Data[0] << ConstantTable.fh(9)) + message.Data[1];
        AddActiveDimLevelRow(_activeDimLevel);
    }

    protected override void OnInactiveDimLevelReset(NetworkNode node)
    {
        // Reads two bytes, in the same high-then-low layout as the active dim level.
        ReadMemoryBank((ushort)ConstantTable.fh(11), (byte)ConstantTable.fh(9), 2, HandleInactiveDimLevelMessage, node);
    }

    /// <summary>
    /// Write to the memory bank.
    /// The memory bank is unlocked before and locked after writing.
    /// </summary>
    /// <param name="inactiveDimLevel">Decimal dimming value.</param>
    /// <param name="node">Node in the network layout corresponding to the device.</param>
    protected override void OnInactiveDimLevelSet(int inactiveDimLevel, NetworkNode node)
    {
        ushort bank = (ushort)ConstantTable.fh(11);
        byte address = (byte)ConstantTable.fh(9);

        // Uses the same bounds as the active dim level. An invalid value throws before the bank is
        // unlocked.
        if (inactiveDimLevel < ConstantTable.jk(1) || inactiveDimLevel > ConstantTable.fh(13)) throw new ArgumentException(string.Format(
            FeatureGenericStrings.Script_FeatureValueNotWithinRange, "inactiveDimLevel", string.Format("between 0 and {0}", ConstantTable.fh(13))));

        byte[] value = new byte[2];
        // Uses the same high-byte-first split as the active dim level, and
        // OnInactiveDimLevelReceived depends on it.
        value[0] = (byte)((inactiveDimLevel >> ConstantTable.fh(9)) & ConstantTable.fh(12));
        value[1] = (byte)(inactiveDimLevel & ConstantTable.fh(12));

        UnlockMemoryBank(bank, node);
        WriteMemoryBank(bank, address, value, node);
        LockMemoryBank(bank, node);
    }

    /// <summary>
    /// Received data from the memory bank.
    /// </summary>
    /// <param name="message">Received message.</param>
    protected override void HandleInactiveDimLevelMessage(CommunicationMessage message)
    {
        // Rebuilds the value high byte first, matching OnInactiveDimLevelSet.
        _inactiveDimLevel = (message.Data[0] << ConstantTable.fh(9)) + message.Data[1];
        AddInactiveDimLevelRow(_inactiveDimLevel);
    }

    protected override void OnPolarityReset(NetworkNode node)
    {
        ReadMemoryBank((ushort)ConstantTable.fh(11), (byte)ConstantTable.fh(3), 1, HandlePolarityMessage, node);
    }

    /// <summary>
    /// Write to the memory bank.
    /// The memory bank is unlocked before and locked after writing.
    /// </summary>
    /// <param name="polarity">0 or 1.</param>
    /// <param name="node">Node in the network layout corresponding to the device.</param>
    protected override void OnPolaritySet(int polarity, NetworkNode node)
    {
        ushort bank = (ushort)ConstantTable.fh(11);
        byte address = (byte)ConstantTable.fh(3);

        // Only 0 and 1 are accepted, so the single byte written is always one of these.
        if (polarity < 0 || polarity > 1) throw new ArgumentException(string.Format(
            FeatureGenericStrings.Script_FeatureValueNotWithinRange, "polarity", "0 or 1"));

        byte polarityValue = (byte)polarity;

        UnlockMemoryBank(bank, node);
        WriteMemoryBank(bank, address, new byte[1] { polarityValue }, node);
        LockMemoryBank(bank, node);
    }

    /// <summary>
    /// Received data from the memory bank.
    /// </summary>
    /// <param name="message">Received message.</param>
    protected override void HandlePolarityMessage(CommunicationMessage message)
    {
        _polarity = message.Data[0];
        AddPolarityRow(_polarity);
    }

    protected override void OnFadeOnTimeReset(NetworkNode node)
    {
        // Fade times fit in one byte, so one byte is read.
        ReadMemoryBank((ushort)ConstantTable.fh(11), (byte)ConstantTable.fh(14), 1, HandleFadeOnTimeMessage, node);
    }

    /// <summary>
    /// Write to the memory bank.
    /// The memory bank is unlocked before and locked after writing.
    /// </summary>
    /// <param name="fadeOnTime">Fade on time.</param>
    /// <param name="node">Node in the network layout corresponding to the device.</param>
    protected override void OnFadeOnTimeSet(int fadeOnTime, NetworkNode node)
    {
        ushort bank = (ushort)ConstantTable.fh(11);
        byte address = (byte)ConstantTable.fh(14);

        // The upper bound is shared with the fade off time. The value is then cast to one byte.
        if (fadeOnTime < 0 || fadeOnTime > ConstantTable.fh(15)) throw new ArgumentException(string.Format(
            FeatureGenericStrings.Script_FeatureValueNotWithinRange, "fadeOnTime", string.Format("between 0 and {0}", ConstantTable.fh(15))));

        byte fadeOnTimeValue = (byte)fadeOnTime;

        UnlockMemoryBank(bank, node);
        WriteMemoryBank(bank, address, new byte[1] { fadeOnTimeValue }, node);
        LockMemoryBank(bank, node);
    }

    /// <summary>
    /// Received data from the memory bank.
    /// </summary>
    /// <param name="message">Received message.</param>
    protected override void HandleFadeOnTimeMessage(CommunicationMessage message)
    {
        _fadeOnTime = message.Data[0];
        AddFadeOnTimeRow(_fadeOnTime);
    }

    protected override void OnHoldOffDelayReset(NetworkNode node)
    {
        // The hold-off delay takes two bytes, stored high byte first.
        ReadMemoryBank((ushort)ConstantTable.fh(11), (byte)ConstantTable.fh(16), 2, HandleHoldOffDelayMessage, node);
    }

    /// <summary>
    /// Write to the memory bank.
    /// The memory bank is unlocked before and locked after writing.
    /// </summary>
    /// <param name="holdOffDelay">Holdoff delay.</param>
    /// <param name="node">Node in the network layout corresponding to the device.</param>
    protected override void OnHoldOffDelaySet(int holdOffDelay, NetworkNode node)
    {
        ushort bank = (ushort)ConstantTable.fh(11);
        byte address = (byte)ConstantTable.fh(16);

        // The upper bound is shared with the switch off delay. The check runs before the two-byte
        // split so no bits are lost.
        if (holdOffDelay < 0 || holdOffDelay > ConstantTable.fh(17)) throw new ArgumentException(string.Format(
            FeatureGenericStrings.Script_FeatureValueNotWithinRange, "holdOffDelay", string.Format("between 0 and {0}", ConstantTable.fh(17))));

        byte[] value = new byte[2];
        // Uses the same high-byte-first order that OnHoldOffDelayReceived reverses.
        value[0] = (byte)((holdOffDelay >> ConstantTable.fh(9)) & ConstantTable.fh(12));
        value[1] = (byte)(holdOffDelay & ConstantTable.fh(12));

        UnlockMemoryBank(bank, node);
        WriteMemoryBank(bank, address, value, node);
        LockMemoryBank(bank, node);
    }

    /// <summary>
    /// Received data from the memory bank.
    /// </summary>
    /// <param name="message">Received message.</param>
    protected override void HandleHoldOffDelayMessage(CommunicationMessage message)
    {
        // Rebuilds the delay high byte first from the two bytes that were read.
        _holdOffDelay = (message.Data[0] << ConstantTable.fh(9)) + message.Data[1];
        AddHoldOffDelayRow(_holdOffDelay);
    }

    protected override void OnFadeOffTimeReset(NetworkNode node)
    {
        ReadMemoryBank((ushort)ConstantTable.fh(11), (byte)ConstantTable.fh(18), 1, HandleFadeOffTimeMessage, node);
    }

    /// <summary>
    /// Write to the memory bank.
    /// The memory bank is unlocked before and locked after writing.
    /// </summary>
    /// <param name="fadeOffTime">Fade off time.</param>
    /// <param name="node">Node in the network layout corresponding to the device.</param>
    protected override void OnFadeOffTimeSet(int fadeOffTime, NetworkNode node)
    {
        ushort bank = (ushort)ConstantTable.fh(11);
        byte address = (byte)ConstantTable.fh(18);

        // Uses the same bound as the fade on time.
        if (fadeOffTime < 0 || fadeOffTime > ConstantTable.fh(15)) throw new ArgumentException(string.Format(
            FeatureGenericStrings.Script_FeatureValueNotWithinRange, "fadeOffTime", string.Format("between 0 and {0}", ConstantTable.fh(15))));

        byte fadeOffTimeValue = (byte)fadeOffTime;

        UnlockMemoryBank(bank, node);
        WriteMemoryBank(bank, address, new byte[1] { fadeOffTimeValue }, node);
        LockMemoryBank(bank, node);
    }

    /// <summary>
    /// Received data from the memory bank.
    /// </summary>
    /// <param name="message">Received message.</param>
    protected override void HandleFadeOffTimeMessage(CommunicationMessage message)
    {
        // Stores the raw single byte, with no further decoding.
        _fadeOffTime = message.Data[0];
        AddFadeOffTimeRow(_fadeOffTime);
    }


    protected override void OnSwitchOffDelayReset(NetworkNode node)
    {
        // The switch off delay takes two bytes, stored high byte first.
        ReadMemoryBank((ushort)ConstantTable.fh(11), (byte)ConstantTable.fh(19), 2, HandleSwitchOffDelayMessage, node);
    }

    /// <summary>
    /// Write to the memory bank.
    /// The memory bank is unlocked before and locked after writing.
    /// </summary>
    /// <param name="switchOffDelay">Switch off delay.</param>
    /// <param name="node">Node in the network layout corresponding to the device.</param>
    protected override void OnSwitchOffDelaySet(int switchOffDelay, NetworkNode node)
    {
        ushort bank = (ushort)ConstantTable.fh(11);
        byte address = (byte)ConstantTable.fh(19);

        // Uses the same bound as the hold-off delay. The check runs before the bank is unlocked.
        if (switchOffDelay < 0 || switchOffDelay > ConstantTable.fh(17)) throw new ArgumentException(string.Format(
            FeatureGenericStrings.Script_FeatureValueNotWithinRange, "switchOffDelay", string.Format("between 0 and {0}", ConstantTable.fh(17))));

        byte[] value = new byte[2];
        // The high byte goes first, matching the shift in HandleSwitchOffDelayMessage.
        value[0] = (byte)((switchOffDelay >> ConstantTable.fh(9)) & ConstantTable.fh(12));
        value[1] = (byte)(switchOffDelay & ConstantTable.fh(12));

        UnlockMemoryBank(bank, node);
        WriteMemoryBank(bank, address, value, node);
        LockMemoryBank(bank, node);
    }

    /// <summary>
    /// Received data from the memory bank.
    /// </summary>
    /// <param name="message">Received message.</param>
    protected override void HandleSwitchOffDelayMessage(CommunicationMessage message)
    {
        // Rebuilds the delay high byte first. The reply must hold at least two bytes.
        _switchOffDelay = (message.Data[0] << ConstantTable.fh(9)) + message.Data[1];
        AddSwitchOffDelayRow(_switchOffDelay);
    }

    protected override void OnEnableOutputOffReset(NetworkNode node)
    {
        ReadMemoryBank((ushort)ConstantTable.fh(11), (byte)ConstantTable.fh(20), 1, HandleEnableOutputOffMessage, node);
    }

    /// <summary>
    /// Write to the memory bank.
    /// The memory bank is unlocked before and locked after writing.
    /// </summary>
    /// <param name="enableOutputOff">True for output off enabled and false for output off disabled.</param>
    /// <param name="node">Node in the network layout corresponding to the device.</param>
    protected override void OnEnableOutputOffSet(bool enableOutputOff, NetworkNode node)
    {
        // Only 0x01 or 0x00 is written. The reader treats any nonzero byte as enabled.
        byte enableOutputOffValue = (enableOutputOff ? (byte)0x01 : (byte)0x00);
        ushort bank = (ushort)ConstantTable.fh(11);
        byte address = (byte)ConstantTable.fh(20);

        // Output off mode enable.
        // 0x00: Output off mode is disabled.
        // 0x01: Output off mode is enabled.
        UnlockMemoryBank(bank, node);
        WriteMemoryBank(bank, address, new byte[1] { enableOutputOffValue }, node);
        LockMemoryBank(bank, node);
    }

    /// <summary>
    /// Received data from the memory bank.
    /// </summary>
    /// <param name="message">Received message.</param>
    protected override void HandleEnableOutputOffMessage(CommunicationMessage message)
    {
        // Any nonzero byte counts as output off enabled.
        _enableOutputOff = (message.Data[0] > 0 ? true : false);
        AddEnableOutputOffRow(_enableOutputOff);
    }
}
