/*
 * Keeps working hours in BANK2 as a minute count. WriteWorkingHours multiplies by 60, rejects
 * results outside 0 to 65535, clears the cached rows and queues the device write. The write sends
 * a command entry whose bytes are reversed and then shifted one place. Reading takes three bytes
 * from the bank as a little-endian minute count and divides it by 60 before adding a row.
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
    internal class WorkingMinutesCache : WorkingHoursScriptBase
    {
        public WorkingMinutesCache(ICommunicationManager commManager) : base(commManager) { }

        public override void WriteWorkingHours(int workingHours, NetworkNode node)
        {
            // The range check applies to minutes, so 1092 hours (65520 minutes) passes and 1093
            // hours (65580 minutes) is rejected.
            var workingHoursInMinutes = workingHours * 60;

            if (workingHoursInMinutes > 65535)
                throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "Working Hours", "0-65335"));

            if (workingHoursInMinutes < 0)
                throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "Working Hours", "0-65335"));

            FeatureData[FeatureSet.WorkingHours.Value].Clear();

            QueueAction(() => WriteWorkingHoursToDevice(workingHoursInMinutes, node),
                        FeatureSet.WorkingHours.Value, ReadWriteStatus.ReadOnWrite, node);
        }

        protected override void WriteWorkingHoursToDevice(int workingHours, NetworkNode node)
        {
            var data = BitConverter.GetBytes(Convert.ToUInt32(workingHours));

            Array.Reverse(data);

            // On a little-endian host, 120 minutes becomes 00 00 00 78 after the reversal, and
            // ReorderBytes turns that into 00 00 78 00.
            WriteCommandEntry(BANK2, WorkingHoursAddressXeb180, ReorderBytes(data), node, true);
        }

        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort>{BANK2};
        }

        protected override void HandleWorkingHoursReceived(NetworkNode node)
        {
            ReadMemoryBank(BANK2, WorkingHour145, WorkingHour145Length, ProcessDeviceMessage, node);
        }

        protected override void ProcessDeviceMessage(CommunicationMessage message)
        {
            // The first three bytes are taken least significant first; for example, 96 00 00 gives
            // 150 minutes.
            var workingHoursInMinutes = message.Data[2] << 16 | message.Data[1] << 8 | message.Data[0];

            // Integer division drops the remainder, so 150 minutes gives 2 hours.
            var workingHours = workingHoursInMinutes / 60;

            AddWorkingHoursRow(workingHours);
        }
        
        /// <summary>
        /// Shifts the data one byte to the front, dropping the first byte and padding the end with 0.
        /// </summary>
        protected byte[] ReorderBytes(byte[] param)
        {
            var temp = new byte[param.Length];

            // Element i moves to i-1, so 00 00 00 78 becomes 00 00 78 00.
            for (var i = 1; i < param.Length; i++)
                temp[i - 1] = param[i];

            temp[temp.Length - 1] = 0;

            return temp;
        }
    }
}
