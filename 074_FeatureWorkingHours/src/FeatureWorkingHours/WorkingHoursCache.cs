/*
 * Stores a working-hours value of 0 to 100 in memory bank BANK1 as a four-byte unsigned number and
 * reads it back the same way. WriteWorkingHours checks the range, clears the cached rows for this
 * feature and queues the device write with read-on-write status. The queued write unlocks, writes
 * and relocks the bank. HandleWorkingHoursReceived reads the bank and passes the bytes to
 * ProcessDeviceMessage, which turns them into a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using NetworkLayout;
using Utility;

namespace FeatureWorkingHours
{
    internal class WorkingHoursCache : WorkingHoursScriptBase
    {
        public WorkingHoursCache(ICommunicationManager commManager) : base(commManager) {}

        public override void WriteWorkingHours(int workingHours, NetworkNode node)
        {
            if (workingHours > 100)
                throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "Working Hours", "0-100"));

            if (workingHours < 0)
                throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "Working Hours", "0-100"));

            FeatureData[FeatureSet.WorkingHours.Value].Clear();

            QueueAction(() => WriteWorkingHoursToDevice(workingHours, node),
                        FeatureSet.WorkingHours.Value, ReadWriteStatus.ReadOnWrite, node);
        }

        protected override void WriteWorkingHoursToDevice(int workingHours, NetworkNode node)
        {
            // On a little-endian host, 42 gives 2A 00 00 00, which the reversal turns into 00 00
            // 00 2A, most significant byte first.
            var convertedValue = BitConverter.GetBytes(Convert.ToUInt32(workingHours));
            Array.Reverse(convertedValue);

            UnlockMemoryBank(BANK1, node);
            WriteMemoryBank(BANK1, WorkingHoursAddress, convertedValue, node);
            LockMemoryBank(BANK1, node);
        }

        protected override void HandleWorkingHoursReceived(NetworkNode node)
        {
            ReadMemoryBank(BANK1, (byte)WorkingHoursAddress, WorkingHoursLength, ProcessDeviceMessage, node);
        }

        protected override void ProcessDeviceMessage(CommunicationMessage message)
        {
            var data = message.Data;

            // Reversing undoes the write's byte order, so 00 00 00 2A becomes 2A 00 00 00 and
            // ToInt32 reads 42 from the first four bytes; fewer than four bytes makes ToInt32
            // throw.
            Array.Reverse(data);

            AddWorkingHoursRow(BitConverter.ToInt32(data, 0));
        }

        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort>{BANK1};
        }
    }
}
