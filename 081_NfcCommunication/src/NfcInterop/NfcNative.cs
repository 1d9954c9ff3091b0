using System.Collections.Generic;
using System.Text;
using NfcReaderLibrary;

namespace NfcCommunication.NfcInterop
{
    /// <summary>
    /// The functions of the reader library. Its answers are the library's result codes, which
    /// NfcResult numbers alike.
    /// </summary>
    internal static class NfcNative
    {
        internal static NfcResult UpdateAndGetBestMatchingReader() => (NfcResult)ReaderLibrary.UpdateAndGetBestMatchingReader();

        internal static int StartInventory() => ReaderLibrary.StartInventory();

        internal static int StartRead() => ReaderLibrary.StartRead();

        internal static int StartWrite() => ReaderLibrary.StartWrite();

        internal static byte InventoryAndReadUid(StringBuilder uid, out byte status) => ReaderLibrary.InventoryAndReadUid(uid, out status);

        internal static bool TryGetReaderFirmwareVersion(StringBuilder version) => ReaderLibrary.TryGetReaderFirmwareVersion(version);

        internal static bool TryGetReaderFirmwareVersionInByte(StringBuilder version) => ReaderLibrary.TryGetReaderFirmwareVersionInByte(version);

        internal static bool TryGetExpectedNumberOfBlocksPerTag(out byte numberOfBlocks) => ReaderLibrary.TryGetExpectedNumberOfBlocksPerTag(out numberOfBlocks);

        internal static bool TryGetShortedTagUid(StringBuilder uid) => ReaderLibrary.TryGetShortedTagUid(uid);

        internal static NfcResult ResetDevice() => (NfcResult)ReaderLibrary.ResetDevice();

        internal static NfcResult WriteDataBytes(int block, string hexData) => (NfcResult)ReaderLibrary.WriteDataBytes(block, hexData);

        internal static NfcResult ReadDataBytes(int block, StringBuilder hexData) => (NfcResult)ReaderLibrary.ReadDataBytes(block, hexData);

        internal static void ChangeReader(string uniqueId, string readerName) => ReaderLibrary.ChangeReader(uniqueId, readerName);

        internal static void SetOdmId(int odmId) => ReaderLibrary.SetOdmId(odmId);

        internal static void SetReaderToNull() => ReaderLibrary.SetReaderToNull();

        internal static IEnumerable<SimulatedReader> GetReaders() => ReaderLibrary.Readers;
    }
}
