/*
 * Wraps a native NFC reader layer behind the NfcAdapter interface, and converts block and byte
 * addressing for tag memory. AddressSource forwards each call to the static NfcNative functions
 * only after ConnectToReader has selected a reader. Before that, each call returns a fallback
 * value. Its block reads and writes retry failed native calls, converting between byte arrays and
 * hex strings on the way. MemoryBankIo maps NfcResult to ResultValue and ResultValue to Result. It
 * also turns byte addresses into 4-byte block positions and reads or writes runs of consecutive
 * blocks through any NfcAdapter, stopping at the first block that fails.
 */
using CommLayerInterface;
using NfcCommunication;
using NfcCommunication.NfcInterop;
using System.Linq;
using System;
using static Utility.Conversion;
using System.Text;
using System.Threading;
using DeviceLayerInterface.Hardware;
using Utility;

/// <summary>
/// Holds two pieces of state: the tag UID cached by the last IsOpenApplication call, and whether a
/// reader has been selected. GetChipId returns the cached UID without querying the reader, so it
/// stays empty until IsOpenApplication has run.
/// </summary>
internal class AddressSource : NfcAdapter
{
    /// <summary>
    /// WriteBlock and ReadBlock make at most MAX_RETRY_COUNT attempts and sleep this long only
    /// before the second and later ones. A block that keeps failing therefore costs four native
    /// calls and 15 ms of sleep.
    /// </summary>
    private const int TIME_BETWEEN_RETRIES_IN_MS = 5;

    private const int MAX_RETRY_COUNT = 4;

    internal AddressSource()
    {
        _deviceUid = string.Empty;
        _readerSelected = false;
    }

    private string _deviceUid;
    private bool _readerSelected;

    #region public methods
    public string GetChipId()
    {
        return _deviceUid;
    }

    public NfcResult Connect()
    {
        // Without a selected reader this reports CommunicationError rather than asking the native
        // layer.
        return _readerSelected ? NfcNative.UpdateAndGetBestMatchingReader() : NfcResult.CommunicationError;
    }

    public bool IsReaderPresent()
    {
        // Any positive count from the native inventory call counts as present.
        return _readerSelected ? NfcNative.StartInventory() > 0 : false;
    }

    public bool IsApplicationRunning()
    {
        return _readerSelected ? NfcNative.StartRead() > 0 : false;
    }

    public bool InitializeRf()
    {
        return _readerSelected ? NfcNative.StartWrite() > 0 : false;
    }

    public bool IsOpenApplication()
    {
        if (!_readerSelected)
            return false;

        StringBuilder uidBuilder = new StringBuilder();

        byte readStatus;
        // The native call fills uidBuilder with the UID and returns how many tags were found;
        // readStatus is not used further.
        byte sensorCount = NfcNative.InventoryAndReadUid(uidBuilder, out readStatus);

        // The cached UID is overwritten on every call, whatever the count, so it always reflects
        // the most recent inventory.
        _deviceUid = uidBuilder.ToString();

        return sensorCount > 0;
    }

    public string GetApplicationName()
    {
        if (!_readerSelected)
            return string.Empty;

        StringBuilder firmwareVersionBuilder = new StringBuilder();
        NfcNative.TryGetReaderFirmwareVersion(firmwareVersionBuilder);
        return firmwareVersionBuilder.ToString();
    }

    public string GetVersion()
    {
        if (!_readerSelected)
            return string.Empty;

        StringBuilder stringBuilder = new StringBuilder();
        NfcNative.TryGetReaderFirmwareVersionInByte(stringBuilder);

        return stringBuilder.ToString();
    }


    public byte? GetHardwareVersion()
    {
        if (!_readerSelected)
            return null;

        byte numberOfBlocks;
        NfcNative.TryGetExpectedNumberOfBlocksPerTag(out numberOfBlocks);
        return numberOfBlocks;
    }


    public string StartNfcOperations()
    {
        if (!_readerSelected)
            return string.Empty;

        StringBuilder stringBuilder = new StringBuilder();
        NfcNative.TryGetShortedTagUid(stringBuilder);

        return stringBuilder.ToString();
    }

    public NfcResult EnableRf()
    {
        return _readerSelected ? NfcNative.ResetDevice() : NfcResult.CommunicationError;
    }

    public ResultValue WriteBlock(int block, byte[] value)
    {
        NfcResult result = NfcResult.Unknown;

        if (!_readerSelected)
        {
            result = NfcResult.CommunicationError;
            return result.ToResultValue();
        }

        int retryCount = 0;
        // result starts as Unknown, so the first attempt runs without sleeping. If the native
        // layer itself returns Unknown, the next attempt also skips the sleep. The loop ends on
        // the first Ok or after four attempts, and the last result is the one returned.
        while ((result != NfcResult.Ok) && (retryCount < MAX_RETRY_COUNT))
        {
            if (result != NfcResult.Unknown)
                Thread.Sleep(TIME_BETWEEN_RETRIES_IN_MS);

            // Each attempt sends the same hex text built from value.
            string data = ParseByteArrayToHexString(value);

            result = NfcNative.WriteDataBytes(block, data);

            retryCount++;
        }

        return result.ToResultValue();
    }

    public ResultValue ReadBlock(int block, out byte[] nfcData)
    {
        // nfcData stays empty unless an attempt succeeds; an Ok result also ends the loop, so it
        // is assigned at most once.
        nfcData = new byte[0];

        NfcResult result = NfcResult.Unknown;

        if (!_readerSelected)
        {
            result = NfcResult.CommunicationError;
            return result.ToResultValue();
        }

        int retryCount = 0;
        while ((result != NfcResult.Ok) && (retryCount < MAX_RETRY_COUNT))
        {
            if (result != NfcResult.Unknown)
                Thread.Sleep(TIME_BETWEEN_RETRIES_IN_MS);

            var sb = new StringBuilder();
            result = NfcNative.ReadDataBytes(block, sb);

            if (result == NfcResult.Ok)
            {
                nfcData = ParseHexStringToByteArray(sb.ToString());
            }
            retryCount++;
        }

        return result.ToResultValue();
    }

    public void ConnectToReader(NfcReader reader)
    {
        NfcNative.ChangeReader(reader.UniqueId, reader.ReaderName);
        // Until this runs, every member except ToggleMultioneFieldUsage returns its fallback value
        // without calling into the native layer.
        _readerSelected = true;
    }

    public void ToggleMultioneFieldUsage(int odmId)
    {
        // Unlike the other members, this goes to the native layer even when no reader is selected.
        NfcNative.SetOdmId(odmId);
    }

    public bool Disconnect()
    {
        // Returns false and makes no native call when no reader was ever selected.
        if (!_readerSelected)
            return false;
        NfcNative.SetReaderToNull();
        return true;
    }

    #endregion
}

/// <summary>
/// Convert a NfcResult to ResultValue
/// </summary>
internal static class MemoryBankIo
{
    /// <summary>
    /// Five distinct native failure kinds collapse into CommunicationError, so callers cannot tell
    /// them apart. A native value not listed here throws.
    /// </summary>
    internal static ResultValue ToResultValue(this NfcResult result)
    {
        switch (result)
        {
            case NfcResult.Ok:
                return ResultValue.Success;

            case NfcResult.CommunicationError:
            case NfcResult.ProtocolError:
            case NfcResult.SecurityError:
            case NfcResult.DataError:
            case NfcResult.FirmwareMismatch:
                return ResultValue.CommunicationError;

            case NfcResult.ConnectionError:
                return ResultValue.ConnectionError;

            case NfcResult.Unknown:
                return ResultValue.Failed;

            default:
                throw new ArgumentOutOfRangeException("result");
        }

    }

    /// <summary>
    /// Convert a ResultValue to Result
    /// </summary>
    internal static Result ConvertResult(this ResultValue value)
    {
        // A one-to-one mapping; any ResultValue outside these six cases throws.
        switch (value)
        {
            case ResultValue.Success:
                return Result.Success;

            case ResultValue.Failed:
                return Result.Failed;

            case ResultValue.NoData:
                return Result.NoData;

            case ResultValue.CommunicationError:
                return Result.CommunicationError;

            case ResultValue.DirtyBitError:
                return Result.DirtyBitError;

            case ResultValue.ConnectionError:
                return Result.ConnectionError;

            default:
                throw new ArgumentOutOfRangeException(nameof(value), Strings.ResourceText20);
        }
    }
    /// <summary>
    /// Used by ComputeBlockIndex and WriteBlocks; SplitBlockAddress declares its own local constant
    /// with the same value.
    /// </summary>
    private const int BYTES_PER_RF_BLOCK = 4;// nfc block size constant

    /// <summary>
    ///  Returns Block address associated with byte address and amount of bytes required in this address
    /// </summary>
    internal static int SplitBlockAddress(int address, out int index)
    {
        const int BYTES_PER_RF_BLOCK = 4;

        // Example: byte address 10 gives block 2 with byte index 2 inside it.
        int blockAddress = address / BYTES_PER_RF_BLOCK;

        index = address % BYTES_PER_RF_BLOCK;

        return blockAddress;
    }

    /// <summary>
    /// Calculate number of blocks required from first to write
    /// </summary>
    internal static int ComputeBlockIndex(int byteIndexInBlock, int numberOfBytes)
    {
        int blocksToWrite = 1;

        if ((byteIndexInBlock + numberOfBytes > BYTES_PER_RF_BLOCK))
        {
            // Example: byte index 3 with 2 bytes spans 5 bytes, so 1 + 4 / 4 = 2 blocks; index 0
            // with 8 bytes spans exactly 2 blocks. Index 3 with 1 byte fits in the starting block.
            blocksToWrite += (numberOfBytes + byteIndexInBlock - 1) / BYTES_PER_RF_BLOCK;
        }

        return blocksToWrite;
    }

    /// <summary>
    /// Attempt to Read given number of blocks
    /// </summary>
    internal static bool ReadBlocks(int blockNumberToRead, int numberOfBlocksToRead, out byte[] resultData, NfcAdapter adapter)
    {
        // Data from each successful block is appended in order. On a failure the method returns
        // false, but resultData keeps the bytes of the blocks read before it.
        resultData = new byte[0];

        ResultValue readResult = ResultValue.Failed;

        int blockCounter = 0;

        // With zero blocks requested the loop never runs, readResult stays Failed and the method
        // returns false.
        while (blockCounter < numberOfBlocksToRead)
        {
            byte[] tempResultData;

            ResultValue resultValue = adapter.ReadBlock(blockNumberToRead + blockCounter, out tempResultData);

            readResult = resultValue;

            if (readResult != ResultValue.Success)
                break;

            resultData = resultData.Concat(tempResultData).ToArray();

            blockCounter++;
        }

        return readResult == ResultValue.Success;
    }

    /// <summary>
    /// writeData must hold at least numberOfBlocksToWrite times 4 bytes, otherwise Array.Copy
    /// throws. Blocks are written in ascending order and the loop stops at the first failure, so
    /// earlier blocks stay written. A count of zero returns false.
    /// </summary>
    internal static bool WriteBlocks(int blockNumberToWrite, int numberOfBlocksToWrite, byte[] writeData, NfcAdapter adapter)
    {

        ResultValue writeResult = ResultValue.Failed;

        int blockCounter = 0;

        while (blockCounter < numberOfBlocksToWrite)
        {

            // A fresh 4-byte buffer is used per block, holding that block's slice of writeData.
            byte[] blockDataToWrite = new byte[BYTES_PER_RF_BLOCK];// nfc hard coded

            Array.Copy(writeData, blockCounter * BYTES_PER_RF_BLOCK, blockDataToWrite, 0, BYTES_PER_RF_BLOCK);

            writeResult = adapter.WriteBlock(blockNumberToWrite + blockCounter, blockDataToWrite);

            if (writeResult != ResultValue.Success)
                break;

            blockCounter++;
        }

        return writeResult == ResultValue.Success;
    }
}
