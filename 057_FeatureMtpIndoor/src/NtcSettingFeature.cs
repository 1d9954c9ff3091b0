/*
 * Adds the selected NTC setting to the table chain and keeps it as a one-byte bit mask in the
 * configuration bank. Bit i of that byte stands for `_settingLookUp[i]`. Writes encode a single
 * setting as a mask with one bit set. Reads decode the mask back into one setting, or None. As
 * with the other features, public methods clear the table and queue work, and the message overload
 * adds the resulting row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using FeatureMtpIndoor;
using NetworkLayout;
using static Utility.FeatureSet;

internal partial class NtcSettingFeature : EnabledFeature
{
    internal NtcSettingFeature(ICommunicationManager commManager)
        : base(commManager)
    {
        DataTable settingTable = new DataTable(MtpIndoor.FeatureId);
        settingTable.Columns.Add(MtpIndoor.SelectedNtcSetting, typeof(FeatureMtpIndoor.NtcSetting));
        FeatureData.Add(MtpIndoor.SelectedNtcSetting, settingTable);
    }

    internal void ReadNtcSettings(NetworkNode node)
    {
        FeatureData[MtpIndoor.SelectedNtcSetting].Rows.Clear();
        QueueAction(() => SelectedNtcSetting_Callback(node), MtpIndoor.SelectedNtcSetting, ReadWriteStatus.Read, node);
    }

    internal void WriteNtcSetting(FeatureMtpIndoor.NtcSetting setting, NetworkNode node)
    {
        // AutoMax is refused here before anything is cleared or queued, so the table keeps its old
        // contents when this throws.
        if(setting == FeatureMtpIndoor.NtcSetting.AutoMax)
            throw new ArgumentOutOfRangeException("AutoMax", Strings.LocalizedText20);

        FeatureData[MtpIndoor.SelectedNtcSetting].Rows.Clear();
        QueueAction(() => SelectedNtcSetting_Callback(setting, node), MtpIndoor.SelectedNtcSetting, ReadWriteStatus.Write, node);
    }

    private void SelectedNtcSetting_Callback(NetworkNode node)
    {
        ReadMemoryBank(MtpIndoor.CfgMemoryBank, MtpIndoor.SelectedNtcSettingAddr, 1, SelectedNtcSetting_Callback, node);
    }

    private void SelectedNtcSetting_Callback(FeatureMtpIndoor.NtcSetting setting, NetworkNode node)
    {
        // This builds a mask with a bit set at each position where `_settingLookUp` holds the
        // requested setting. If the setting does not appear in the lookup, the byte stays 0.
        BitArray maskTarget = new BitArray(8);
        int i = 0;
        foreach(FeatureMtpIndoor.NtcSetting item in _settingLookUp)
        {
            if(setting == item)
                maskTarget[i] = true;
            i++;
        }

        byte[] settingMask = new byte[1];
        {
            // `BitArray.CopyTo` puts bit 0 in the least significant bit. A match at index 2
            // therefore gives the byte 0x04, and a match at index 0 gives 0x01.
            maskTarget.CopyTo(settingMask, 0);
            UnlockMemoryBank(MtpIndoor.CfgMemoryBank, node);
            WriteMemoryBank(MtpIndoor.CfgMemoryBank, MtpIndoor.SelectedNtcSettingAddr, settingMask, node);
            LockMemoryBank(MtpIndoor.CfgMemoryBank, node);
        }
    }

    private void SelectedNtcSetting_Callback(CommunicationMessage message)
    {
        List<FeatureMtpIndoor.NtcSetting> settings = null;

        // Only the first eight bits, the first data byte, are examined. Each set bit i adds
        // `_settingLookUp[i]` to the list, so 0x05 yields the settings at indexes 0 and 2.
        BitArray settingMask = new BitArray(message.Data);
        for(int i = 0; i < 8; i++)
        {
            if(settingMask[i] == false) { continue; }

            if(settings == null)
                settings = new List<FeatureMtpIndoor.NtcSetting>();

            settings.Add(_settingLookUp[i]);
        }

        object[] data;
        // Anything other than exactly one set bit is reported as None. For example, 0x00 or 0x05
        // gives None, while 0x08 gives `_settingLookUp[3]`.
        if(settings == null || settings.Count() == 0 || settings.Count() != 1)
            data = new object[1] { FeatureMtpIndoor.NtcSetting.None };
        else
            data = new object[1] { settings.First() };

        FeatureData[MtpIndoor.SelectedNtcSetting].Rows.Add(data);

    }
}
