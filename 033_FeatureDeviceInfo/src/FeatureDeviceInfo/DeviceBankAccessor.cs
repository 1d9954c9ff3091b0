/*
 * Reads and writes a set of short ASCII text fields (device model, label, order code, LED
 * reference bin, LED color and LED bin codes), all stored in one memory bank of a network node,
 * each at its own byte offset. Each read passes the bank, offset and size to ReadMemoryBank along
 * with a handler. The handler decodes the returned bytes as ASCII, strips the padding and passes
 * the text to the matching Add...Row method. Each write pads or cuts the text to the field size
 * with PadToLength, encodes it as ASCII and sends it between an unlock and a lock of that bank.
 */
using System.Collections.Generic;
using CommLayer;
using NetworkLayout;
using CommLayerInterface;
using System.Text;

namespace FeatureDeviceInfo
{
    /// <summary>
    /// Overrides the base script's hooks so that every field maps to an offset and a size inside
    /// the Model bank.
    /// </summary>
    class DeviceBankAccessor : DeviceInfoFeatureScript
    {
        public DeviceBankAccessor(ICommunicationManager commManager) : base(commManager)
        { }

        /// <summary>
        /// Reports the Model bank as the only bank in use, and every read and write below addresses
        /// that bank.
        /// </summary>
        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort>
            {
                (ushort) DeviceMemoryBanks.Model
            };
        }

        /// <summary>
        /// Despite its Write prefix, this method issues a read: it requests the model field and
        /// routes the reply to HandleDeviceModelMessage. Offsets and sizes are cast to byte, so
        /// each enum value must lie within 0 to 255 to be passed unchanged.
        /// </summary>
        protected override void WriteDeviceModel(NetworkNode node)
        {
            ReadMemoryBank(
                (ushort) DeviceMemoryBanks.Model,
                (byte) DataOffsetAddress.Model,
                (byte) DataSize.Model,
                HandleDeviceModelMessage, node);
        }

        /// <summary>
        /// Reads the label field using the model field's size as its length, and routes the reply
        /// to HandleDeviceLabelMessage.
        /// </summary>
        protected override void HandleReadDeviceLabelComplete(NetworkNode node)
        {
            ReadMemoryBank(
                (ushort) DeviceMemoryBanks.Model,
                (byte) DataOffsetAddress.Label,
                (byte) DataSize.Model,
                HandleDeviceLabelMessage, node);
        }

        protected override void HandleReadOrderCodeComplete(NetworkNode node)
        {
            ReadMemoryBank(
                (ushort) DeviceMemoryBanks.Model,
                (byte) DataOffsetAddress.OrderCode,
                (byte) DataSize.OrderCode,
                HandleOrderCodeMessage, node);
        }

        protected override void WriteLedReferenceBinCode(NetworkNode node)
        {
            ReadMemoryBank(
                (ushort) DeviceMemoryBanks.Model,
                (byte) DataOffsetAddress.LedRefBinning,
                (byte) DataSize.LedRefBinning,
                HandleLedReferenceBinMessage, node);
        }

        protected override void WriteLedColorCode(NetworkNode node)
        {
            ReadMemoryBank(
                (ushort) DeviceMemoryBanks.Model,
                (byte) DataOffsetAddress.LedColorCode,
                (byte) DataSize.LedColorCode,
                HandleLedColorMessage, node);
        }

        /// <summary>
        /// Reads the LED bin field with the size of the LED reference bin field, and both write
        /// paths for these two fields pad to that same size.
        /// </summary>
        protected override void HandleReadLedBinCodeComplete(NetworkNode node)
        {
            ReadMemoryBank(
                (ushort) DeviceMemoryBanks.Model,
                (byte) DataOffsetAddress.LedBinCode,
                (byte) DataSize.LedRefBinning,
                HandleLedBinMessage, node);
        }

        protected override void WriteDeviceModelValue(string deviceModel, NetworkNode node)
        {
            // PadToLength makes the text exactly DataSize.Model characters long. With a size of 8,
            // "AB" becomes "AB" followed by six pad characters, and ASCII encoding then yields 8
            // bytes, one per character, so the write fills the whole field.
            var data   = PadToLength(deviceModel, (int)DataSize.Model, Constants.DEFAULT_PAD_CHAR);

            var dataBytes  = Encoding.ASCII.GetBytes(data);

            // Unlocks the bank before the write and locks it again right after it. Without the
            // final call, the bank stays unlocked once this method returns.
            UnlockMemoryBank((ushort) DeviceMemoryBanks.Model, node);
            WriteMemoryBank((ushort) DeviceMemoryBanks.Model, (byte)DataOffsetAddress.Model, dataBytes, node);
            LockMemoryBank((ushort)DeviceMemoryBanks.Model, node);
        }

        protected override void WriteDeviceLabelValue(string deviceLabel, NetworkNode node)
        {
            // The label is padded to the model field's size, which matches the length its read
            // requests.
            var data = PadToLength(deviceLabel, (int)DataSize.Model, Constants.DEFAULT_PAD_CHAR);

            var dataBytes = Encoding.ASCII.GetBytes(data);

            UnlockMemoryBank((ushort) DeviceMemoryBanks.Model, node);
            WriteMemoryBank((ushort) DeviceMemoryBanks.Model, (byte)DataOffsetAddress.Label, dataBytes, node);
            LockMemoryBank((ushort)DeviceMemoryBanks.Model, node);
        }

        protected override void WriteOrderCodeValue(string orderCode, NetworkNode node)
        {
            // The order code is padded with NUL characters rather than the default pad char; its
            // reader trims them off again.
            var data = PadToLength(orderCode, (int)DataSize.OrderCode, '\0');

            // Padding is done in characters before encoding, and the ASCII encoder turns each
            // non-ASCII character into a single '?' byte. So the byte count still equals the field
            // size.
            var dataBytes = Encoding.ASCII.GetBytes(data);

            UnlockMemoryBank((ushort) DeviceMemoryBanks.Model, node);
            WriteMemoryBank((ushort) DeviceMemoryBanks.Model, (byte)DataOffsetAddress.OrderCode, dataBytes, node);
            LockMemoryBank((ushort)DeviceMemoryBanks.Model, node);
        }

        protected override void WriteLedReferenceBinValue(string ledRefBinCode, NetworkNode node)
        {
            var data  = PadToLength(ledRefBinCode, (int)DataSize.LedRefBinning, Constants.DEFAULT_PAD_CHAR);
            var dataBytes = Encoding.ASCII.GetBytes(data);

            UnlockMemoryBank((ushort) DeviceMemoryBanks.Model, node);
            WriteMemoryBank((ushort) DeviceMemoryBanks.Model, (byte)DataOffsetAddress.LedRefBinning, dataBytes, node);
            LockMemoryBank((ushort)DeviceMemoryBanks.Model, node);
        }

        protected override void WriteLedColorValue(string ledColorCode, NetworkNode node)
        {
            var data = PadToLength(ledColorCode, (int)DataSize.LedColorCode, Constants.DEFAULT_PAD_CHAR);

            var dataBytes = Encoding.ASCII.GetBytes(data);

            UnlockMemoryBank((ushort) DeviceMemoryBanks.Model, node);
            WriteMemoryBank((ushort) DeviceMemoryBanks.Model, (byte)DataOffsetAddress.LedColorCode, dataBytes, node);
            LockMemoryBank((ushort)DeviceMemoryBanks.Model, node);
        }

        protected override void WriteLedBinValue(string ledBinCode, NetworkNode node)
        {
            var data = PadToLength(ledBinCode, (int)DataSize.LedRefBinning, Constants.DEFAULT_PAD_CHAR);

            var dataBytes = Encoding.ASCII.GetBytes(data);

            UnlockMemoryBank((ushort)DeviceMemoryBanks.Model, node);
            WriteMemoryBank((ushort) DeviceMemoryBanks.Model, (byte)DataOffsetAddress.LedBinCode, dataBytes, node);
            LockMemoryBank((ushort) DeviceMemoryBanks.Model, node);
        }

        protected override void HandleDeviceModelMessage(CommunicationMessage message)
        {
            var str = System.Text.Encoding.ASCII.GetString(message.Data);
            // Trim removes the pad character from both ends, so a value that itself begins or ends
            // with that character reads back shorter than it was written.
            var strTrimed = str.Trim(Constants.DEFAULT_PAD_CHAR);
            AddDeviceModelRow(strTrimed);
        }

        protected override void HandleDeviceLabelMessage(CommunicationMessage message)
        {
            var str = System.Text.Encoding.ASCII.GetString(message.Data);
            var strTrimed = str.Trim(Constants.DEFAULT_PAD_CHAR);
            AddDeviceLabelRow(strTrimed);
        }

        protected override void HandleOrderCodeMessage(CommunicationMessage message)
        {
            // Trims the NUL padding written for order codes, so a shorter code reads back as
            // written.
            var str = System.Text.Encoding.ASCII.GetString(message.Data).TrimEnd('\0');
            AddOrderCodeRow(str);
        }

        protected override void HandleLedReferenceBinMessage(CommunicationMessage message)
        {
            var str = System.Text.Encoding.ASCII.GetString(message.Data);
            var strTrimed = str.Trim(Constants.DEFAULT_PAD_CHAR);
            AddLedReferenceBinRow(strTrimed);
        }

        protected override void HandleLedColorMessage(CommunicationMessage message)
        {
            var str = System.Text.Encoding.ASCII.GetString(message.Data);
            var strTrimed = str.Trim(Constants.DEFAULT_PAD_CHAR);
            AddLedColorRow(strTrimed);
        }

        /// <summary>
        /// Follows the same decode-and-trim steps as the other non-order-code handlers, then passes
        /// the text to AddLedBinRow.
        /// </summary>
        protected override void HandleLedBinMessage(CommunicationMessage message)
        {
            var str = System.Text.Encoding.ASCII.GetString(message.Data);
            var strTrimed = str.Trim(Constants.DEFAULT_PAD_CHAR);
            AddLedBinRow(strTrimed);
        }

        /// <summary>
        /// Returns inputStr unchanged when it already has the exact length. A null inputStr throws
        /// at the Length check, before any padding.
        /// </summary>
        private string PadToLength(string inputStr, int length, char paddingChar)
        {
            var result = inputStr;
            // Pads a shorter value and cuts a longer one, so the write carries exactly the field
            // size.
            if (result.Length < length)
                result = result.PadRight(length, paddingChar);
            else if (result.Length > length)
                result = result.Substring(0, length);
            return result;
        }
    }
}
