/*
 * Keeps the base's minute conversion, range check and reading, but writes the minute count
 * straight into BANK2 at the address that is read back, unlocking the bank before the write and
 * relocking it after.
 */
using CommLayer;
using NetworkLayout;

namespace FeatureWorkingHours
{
    internal class WorkingMinutesWriter : WorkingMinutesCache
    {
        public WorkingMinutesWriter(ICommunicationManager commManager) : base(commManager) { }

        protected override void WriteWorkingHoursToDevice(int workingHours, NetworkNode node)
        {
            var convertedValue = FormatWorkingHoursCount(workingHours);
            UnlockMemoryBank(BANK2, node);
            WriteMemoryBank(BANK2, WorkingHour145, convertedValue, node);
            LockMemoryBank(BANK2, node);
        }

        private byte[] FormatWorkingHoursCount(int value)
        {
            // The low three bytes are laid out least significant first, the order
            // ProcessDeviceMessage reads them in, so 150 gives 96 00 00.
            var dataBytes = new byte[WorkingHour145Length];
            dataBytes[2] = (byte)(value >> 16);
            dataBytes[1] = (byte)(value >> 8);
            dataBytes[0] = (byte)value;
            return dataBytes;
        }
    }
}
