using CommLayer;
using System.Collections.Generic;
using System;
using Utility;
using CommLayerInterface;
using System.Data;
using System.Text;
using NetworkLayout;

class UseDeviceUidMemory : ExtendedOemTraceabilityMemory
{
    private const ushort OEM_MB = 0x6434;
    private const int ADD_INFO_LENGTH = 101;
    private const byte USE_DEVICE_UID_ADDR = 4;
    private const byte USE_DEVICE_UID_LENGTH = 1;
    private bool _uidWriteEnabled;

    /// <summary>
    /// Initializes a new instance of the UseDeviceUidMemory class.
    /// </summary>
    public UseDeviceUidMemory(ICommunicationManager commManager)
        : base(commManager)
    {

    }

    /// <summary>
    /// Sets a value indicating whether the OEM memory bank is used as well.
    /// </summary>
    public bool UidWriteEnabled
    {
        private get { return _uidWriteEnabled; }
        set { _uidWriteEnabled = value; }
    }

    /// <summary>
    /// Overrides only the bank number; reads and writes are inherited.
    /// </summary>
    protected override byte MemoryBank
    {
        get { return 0x55; }
    }

    /// <returns>The list of used memory banks</returns>
    public override List<UInt16> UsedMemoryBanks()
    {
        // The OEM bank is listed only when UID writing is enabled, otherwise just the base bank.
        if (UidWriteEnabled)
        {
            return new List<UInt16>() { Constants.BANK_RFU, OEM_MB };
        }
        return base.UsedMemoryBanks();
    }

    /// <summary>
    /// Request the Use device UID.
    /// </summary>
    internal void ReadUseDeviceUid(NetworkNode node)
    {
        // Old rows are cleared first so a stale flag is not shown while the read is queued.
        FeatureData[FeatureSet.OemTraceability.UseDeviceUid].Clear();
        QueueAction(() => 
        { 
            RequestUseDeviceUid(node); 
        }, 
        FeatureSet.OemTraceability.UseDeviceUid, ReadWriteStatus.Failed, node);
    }

    /// <summary>
    /// Request sets the use device UID.
    /// </summary>
    /// <param name="value">if set to <c>true</c> [value].</param>
    internal void WriteUseDeviceUid(bool value, NetworkNode node)
    {
        FeatureData[FeatureSet.OemTraceability.UseDeviceUid].Clear();
        // The same table is cleared before the write is queued.
        QueueAction(() => { RequestSetUseDeviceUid(value, node); }, FeatureSet.OemTraceability.UseDeviceUid, ReadWriteStatus.WRITE, node);
    }

    /// <summary>
    /// Gets the use device UID.
    /// </summary>
    private void RequestUseDeviceUid(NetworkNode node)
    {
        ReadMemoryBank(OEM_MB, USE_DEVICE_UID_ADDR, USE_DEVICE_UID_LENGTH, OnUseDeviceUidReceived, node);
    }

    /// <summary>
    /// Sets the use device UID.
    /// </summary>
    /// <param name="value">if set to <c>true</c> the device UID is used.</param>
    private void RequestSetUseDeviceUid(bool value, NetworkNode node)
    {
        UnlockMemoryBank(OEM_MB, node);
        // BitConverter gives a single byte, 1 for true and 0 for false, matching
        // USE_DEVICE_UID_LENGTH.
        byte[] data = BitConverter.GetBytes(value);
        WriteMemoryBank(OEM_MB, USE_DEVICE_UID_ADDR, data, node);
        LockMemoryBank(OEM_MB, node);
    }

    /// <summary>
    /// The received response message for the use device UID read.
    /// </summary>
    /// <param name="message">The received message; the first data byte holds the use device UID flag.</param>
    private void OnUseDeviceUidReceived(CommunicationMessage message)
    {
        // Only exactly 0x01 reads as true; any other byte value reads as false.
        FeatureData[FeatureSet.OemTraceability.UseDeviceUid].Rows.Add(new Object[] { message.Data[0] == 0x01 });
    }
}
