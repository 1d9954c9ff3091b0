// Stand-in for the native NFC reader library that NfcCommunication's NfcNative binds; the reader
// maker's library is not in the tree. It simulates the readers plugged into the computer and one
// tag in the field: an in-memory image of 4-byte blocks that the test or run sets. It holds only
// the functions NfcNative calls, answering with the library's numeric result codes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NfcReaderLibrary
{
    /// <summary>
    /// A reader plugged into the computer.
    /// </summary>
    public class SimulatedReader
    {
        public SimulatedReader(string uniqueId, string name)
        {
            UniqueId = uniqueId;
            Name = name;
        }

        public string UniqueId { get; }

        public string Name { get; }

        public string FirmwareText { get; set; } = string.Empty;

        public byte[] FirmwareVersion { get; set; } = new byte[0];
    }

    public static class ReaderLibrary
    {
        public const int Ok = 0;
        public const int CommunicationError = 2;
        public const int ProtocolError = 3;
        public const int DataError = 5;
        public const int ConnectionError = 7;
        public const int NoReaderFound = 8;

        private const int BytesPerBlock = 4;

        private static string _wantedUniqueId;
        private static string _wantedName;
        private static SimulatedReader _connected;

        /// <summary>
        /// The readers plugged in; a reader taken out of this list is gone for the library too.
        /// </summary>
        public static List<SimulatedReader> Readers { get; } = new List<SimulatedReader>();

        /// <summary>
        /// The memory of the tag in the reader's field, 4 bytes a block; null when no tag is there.
        /// </summary>
        public static byte[] Tag { get; set; }

        public static string TagUid { get; set; } = string.Empty;

        /// <summary>
        /// Blocks of the tag that refuse a write (a protocol error); they can still be read.
        /// </summary>
        public static HashSet<int> ReadOnlyBlocks { get; } = new HashSet<int>();

        public static int OdmId { get; private set; }

        private static bool Connected => _connected != null && Readers.Contains(_connected);

        /// <summary>
        /// Unplugs every reader, takes the tag away and forgets the chosen reader.
        /// </summary>
        public static void Reset()
        {
            Readers.Clear();
            Tag = null;
            TagUid = string.Empty;
            ReadOnlyBlocks.Clear();
            _wantedUniqueId = null;
            _wantedName = null;
            _connected = null;
            OdmId = 0;
        }

        public static void ChangeReader(string uniqueId, string readerName)
        {
            _wantedUniqueId = uniqueId;
            _wantedName = readerName;
            _connected = null;
        }

        /// <summary>
        /// Connects to the chosen reader: the one with its unique id, else the first of its name.
        /// </summary>
        public static int UpdateAndGetBestMatchingReader()
        {
            if (!Readers.Any())
                return NoReaderFound;
            _connected = Readers.FirstOrDefault(r => r.UniqueId == _wantedUniqueId)
                         ?? Readers.FirstOrDefault(r => r.Name == _wantedName);
            return _connected != null ? Ok : ConnectionError;
        }

        public static void SetReaderToNull()
        {
            _connected = null;
        }

        public static void SetOdmId(int odmId)
        {
            OdmId = odmId;
        }

        public static int StartInventory() => Connected ? 1 : 0;

        public static int StartRead() => Connected ? 1 : 0;

        public static int StartWrite() => Connected ? 1 : 0;

        public static int ResetDevice() => Connected ? Ok : ConnectionError;

        /// <summary>
        /// Returns the number of tags in the field and writes the uid of the one found.
        /// </summary>
        public static byte InventoryAndReadUid(StringBuilder uid, out byte status)
        {
            status = (byte)(Connected ? Ok : ConnectionError);
            if (!Connected || Tag == null)
                return 0;
            uid.Append(TagUid);
            return 1;
        }

        public static bool TryGetReaderFirmwareVersion(StringBuilder version)
        {
            if (!Connected)
                return false;
            version.Append(_connected.FirmwareText);
            return true;
        }

        public static bool TryGetReaderFirmwareVersionInByte(StringBuilder version)
        {
            if (!Connected)
                return false;
            version.Append(ToHex(_connected.FirmwareVersion));
            return true;
        }

        public static bool TryGetExpectedNumberOfBlocksPerTag(out byte numberOfBlocks)
        {
            numberOfBlocks = (byte)(Connected && Tag != null ? Math.Min(Tag.Length / BytesPerBlock, byte.MaxValue) : 0);
            return numberOfBlocks > 0;
        }

        /// <summary>
        /// Writes the last four bytes of the tag's uid.
        /// </summary>
        public static bool TryGetShortedTagUid(StringBuilder uid)
        {
            if (!Connected || Tag == null)
                return false;
            uid.Append(TagUid.Length > 8 ? TagUid.Substring(TagUid.Length - 8) : TagUid);
            return true;
        }

        /// <summary>
        /// Reads one block as hex text, two upper-case digits a byte.
        /// </summary>
        public static int ReadDataBytes(int block, StringBuilder hex)
        {
            var result = CheckBlock(block);
            if (result == Ok)
                hex.Append(ToHex(Tag.Skip(block * BytesPerBlock).Take(BytesPerBlock).ToArray()));
            return result;
        }

        /// <summary>
        /// Writes one block given as hex text of exactly four bytes; a read-only block is refused.
        /// </summary>
        public static int WriteDataBytes(int block, string hex)
        {
            var result = CheckBlock(block);
            if (result != Ok)
                return result;
            if (ReadOnlyBlocks.Contains(block))
                return ProtocolError;
            if (hex == null || hex.Length != BytesPerBlock * 2)
                return DataError;
            for (var i = 0; i < BytesPerBlock; i++)
                Tag[block * BytesPerBlock + i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return Ok;
        }

        private static int CheckBlock(int block)
        {
            if (!Connected)
                return ConnectionError;
            if (Tag == null)
                return CommunicationError;
            if (block < 0 || (block + 1) * BytesPerBlock > Tag.Length)
                return ProtocolError;
            return Ok;
        }

        private static string ToHex(byte[] bytes)
        {
            return string.Concat(bytes.Select(b => b.ToString("X2")));
        }
    }
}
