/*
 * Reads the memory-bank layout header from sector 1 of an NFC tag through the adapter. When the
 * header lists more banks than sector 1 holds, it follows chained indirection records, then picks
 * a parser by header version. The parser yields the response processor that every later read,
 * write, version and dirty-bit call is forwarded to, so ReadMemoryBankLayout must succeed first;
 * otherwise those calls return an error result, except ReadOwpCapabilities, which has no guard.
 * Caller bank ids are converted when the node declares a bank type. Two sets record the banks
 * touched in a write session, one drained by WriteDirtyBits and one by UnsetMultiOneDirtyBits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommLayerInterface;
using NetworkLayout;
using NfcCommunication;

class NfcMemoryBankManager : INfcMemoryManager
{
    /// <summary>
    /// Sector 1 starts at RF block address 32, and ReadMemoryBankLayout reads its 32 blocks (32
    /// through 63) into one 128-byte buffer.
    /// </summary>
    private const int RF_BLOCK_ADDRESS_SECTOR_1 = 32;
    private const int RF_BLOCK_ADDRESS_PER_SECTOR_AMOUNT = 32;
    private const int BYTES_PER_RF_BLOCK = 4; // every RF tag block consists of 4 bytes
    private const int BYTES_PER_RF_SECTOR = BYTES_PER_RF_BLOCK * RF_BLOCK_ADDRESS_PER_SECTOR_AMOUNT; // every RF tag sector consists of 128 bytes

    /// <summary>
    /// Byte offsets inside that 128-byte header buffer: header version, bank count, and the
    /// two-byte indirection address plus its one-byte length for version 4.
    /// </summary>
    private const int HEADER_VERSION_ADDRESS = 1;
    private const int MAX_NUMBER_OF_MEMORYBANKS_ADDRESS = 3;
    private const int INDIRECTION_ADDRESS = 120;
    private const int INDIRECTION_BYTES_TO_READ_ADDRESS = 122;

    /// <summary>
    /// An indirection length byte includes these three bytes, so only length minus 3 bytes are
    /// read; lengths below 3 fail the layout read.
    /// </summary>
    private const int MEMORYBANK_HEADER_OVERHEAD = 3;
    private const int MEMORYBANK_INDIRECTION_ADDRESS_OFFSET = 2;
    private const int MEMORYBANK_INDIRECTION_BYTES_TO_READ_OFFSET = 4;
    private const int HEADER_MEMORYBANK_LENGTH = 6;
    private const int MAX_HEADER_LENGTH_SECTOR_1 = 128;

    private const int MAX_HEADER_VERSION = 5;
    private const int MAX_NUMBER_OF_MEMORYBANKS_SECTOR1 = 19;

    /// <summary>
    /// Version 5 headers use 7-byte bank records, fit only 16 banks in sector 1 and keep the
    /// indirection fields three bytes earlier than version 4.
    /// </summary>
    private const int INDIRECTION_ADDRESS_V5 = 117;
    private const int INDIRECTION_BYTES_TO_READ_ADDRESS_V5 = 119;
    private const int MAX_HEADER_LENGTH_SECTOR_1_V5 = 128;
    private const int HEADER_MEMORYBANK_LENGTH_V5 = 7;
    private const int MAX_NUMBER_OF_MEMORYBANKS_SECTOR1_V5 = 16;
    private const int ODM_ID_ADDRESS_V4_V5 = 8;

    private readonly NfcAdapter _adapter;
    /// <summary>
    /// Every bank passed to WriteMemoryBank, whether the write succeeded or not; drained by
    /// WriteDirtyBits.
    /// </summary>
    private readonly HashSet<ushort> _modifiedMemoryBanksInThisWriteSession;
    /// <summary>
    /// Only banks whose write succeeded; cleared by InitializeCommunication and after
    /// UnsetMultiOneDirtyBits.
    /// </summary>
    private readonly HashSet<ushort> _multioneDirtyBytesModifiedMemoryBanksInThisWriteSession;

    private List<ushort> _writableMemoryBanksOfSelectedDevice;
    private ResponseProcessor _nfcMemoryBankHandler;
    public event EventHandler<StatusEventArgs> ReadOwpCapabilitiesDone;

    internal NfcMemoryBankManager(NfcAdapter adapter)
    {
        _adapter = adapter;
        _modifiedMemoryBanksInThisWriteSession = new HashSet<ushort>();
        _multioneDirtyBytesModifiedMemoryBanksInThisWriteSession = new HashSet<ushort>();
    }

    public void InitializeCommunication()
    {
        _multioneDirtyBytesModifiedMemoryBanksInThisWriteSession.Clear();
    }

    public void ReadOwpCapabilities(NetworkNode node, ReadWriteStatus status)
    {
        // Dereferences the handler without a null check, so a successful ReadMemoryBankLayout must
        // come first; each call adds one more subscription.
        _nfcMemoryBankHandler.StatusChanged += ReadOwpCapabilitiesDone;
        _nfcMemoryBankHandler.HandleNodeInitialized(node, status);
    }


    public int? DeviceId => _nfcMemoryBankHandler?.DeviceId;

    public int? ReadMemoryBankLayout()
    {
        const int startAddress = 0;

        var rawData = new byte[BYTES_PER_RF_SECTOR];


        _adapter.InitializeRf();

        for (var i = startAddress; i < RF_BLOCK_ADDRESS_SECTOR_1; i++)
        {
            var data = new byte[32];
            var result = _adapter.ReadBlock(i + RF_BLOCK_ADDRESS_SECTOR_1, out data);
            if (result != ResultValue.Success)
                return null;

            // Every block must come back as exactly 4 bytes, or the layout is rejected.
            if (data.Length != BYTES_PER_RF_BLOCK)
                return null;
            for (var j = 0; j < BYTES_PER_RF_BLOCK; j++)
                rawData[i * BYTES_PER_RF_BLOCK + j] = data[j];
        }

        var headerVersion = rawData[HEADER_VERSION_ADDRESS];

        // Runs before the version check, so the adapter's field usage is set even for a header
        // that is then rejected.
        ApplyOdmId(headerVersion, rawData);

        if (headerVersion > MAX_HEADER_VERSION)
            return null;

        // Version 4 with more than 19 banks, or version 5 with more than 16, means the remaining
        // bank records live outside sector 1 and must be appended to rawData before parsing.
        if (headerVersion == 4 && rawData[MAX_NUMBER_OF_MEMORYBANKS_ADDRESS] > MAX_NUMBER_OF_MEMORYBANKS_SECTOR1)
        {
            if (!HandleCapBufferContent(ref rawData, INDIRECTION_ADDRESS, INDIRECTION_BYTES_TO_READ_ADDRESS, MAX_HEADER_LENGTH_SECTOR_1, HEADER_MEMORYBANK_LENGTH))
                return null;
        }
        else if (headerVersion > 4 && rawData[MAX_NUMBER_OF_MEMORYBANKS_ADDRESS] > MAX_NUMBER_OF_MEMORYBANKS_SECTOR1_V5)
        {
            if (!HandleCapBufferContent(ref rawData, INDIRECTION_ADDRESS_V5, INDIRECTION_BYTES_TO_READ_ADDRESS_V5, MAX_HEADER_LENGTH_SECTOR_1_V5, HEADER_MEMORYBANK_LENGTH_V5))
                return null;
        }

        try
        {
            // Replaces the response processor; a header version of 0 reaches the default branch
            // and throws NotSupportedException, which becomes a null result.
            HandleHeaderVersion(rawData);
        }
        catch (ArgumentException)
        {
            return null;
        }
        catch (NotSupportedException)
        {
            return null;
        }


        return headerVersion;
    }


    public CommunicationResult ReadMemoryBank(NetworkNode node, ushort memorybankId, byte addr, byte numberOfBytes)
    {
        if (_nfcMemoryBankHandler == null)
            return new CommunicationResult(ResultValue.Error, null);
        memorybankId = HandleMemorybankId(node, memorybankId);
        return _nfcMemoryBankHandler.ReadMemoryBank(memorybankId, addr, numberOfBytes);
    }

    public CommunicationResult WriteMemoryBank(NetworkNode node, ushort memorybankId, byte addr, byte[] data)
    {
        if (_nfcMemoryBankHandler == null)
            return new CommunicationResult(ResultValue.Error, null);
        memorybankId = HandleMemorybankId(node, memorybankId);

        // Recorded before the write, so a failed write still lands in the set that WriteDirtyBits
        // uses.
        _modifiedMemoryBanksInThisWriteSession.Add(memorybankId);
        var result = _nfcMemoryBankHandler.WriteMemoryBank(memorybankId, addr, data);
        if (result.Result.Equals(ResultValue.Success))
            _multioneDirtyBytesModifiedMemoryBanksInThisWriteSession.Add(memorybankId);

        return result;
    }

    public CommunicationResult WriteDirtyBits()
    {
        var result = new CommunicationResult(ResultValue.Success, null);
        if (_nfcMemoryBankHandler != null)
            result = _nfcMemoryBankHandler.ReadMemoryBanks(_modifiedMemoryBanksInThisWriteSession.ToList());
        _modifiedMemoryBanksInThisWriteSession.Clear();
        return result;
    }

    public CommunicationResult SetMultiOneDirtyBits(NetworkNode node, List<ushort> memorybankIds)
    {
        if (_nfcMemoryBankHandler == null)
            return new CommunicationResult(ResultValue.Error, null);
        return _nfcMemoryBankHandler.WriteMemoryBanks(HandleMemorybankId(node, memorybankIds));
    }

    public CommunicationResult UnsetMultiOneDirtyBits(NetworkNode node)
    {
        CommunicationResult result;

        if (_nfcMemoryBankHandler == null)
            return new CommunicationResult(ResultValue.Error, null);
        // With no successful writes since the last reset there is nothing to clear, so success is
        // returned without touching the tag.
        if (!_multioneDirtyBytesModifiedMemoryBanksInThisWriteSession.Any())
            return new CommunicationResult(ResultValue.Success, null);
        // Uses the list from SaveWritableMemoryBanks; if it was never saved, the conversion yields
        // an empty list.
        var memorybankIds = HandleMemorybankId(node, _writableMemoryBanksOfSelectedDevice);
        result = _nfcMemoryBankHandler.WriteAllowedBanks(memorybankIds, _multioneDirtyBytesModifiedMemoryBanksInThisWriteSession.ToList());
        _multioneDirtyBytesModifiedMemoryBanksInThisWriteSession.Clear();
        return result;
    }

    public bool ValidateMultiOneDirtyBytes(NetworkNode node, out List<ushort> invalidMemorybankIds)
    {
        invalidMemorybankIds = new List<ushort>();
        if (_nfcMemoryBankHandler == null)
            return false;
        var result = _nfcMemoryBankHandler.TryGetInvalidBanks(out var memorybankIds);
        if (!memorybankIds.Any()) return result;
        // MemorybankType -1 means ids are used as-is; otherwise processor bank numbers are
        // converted back to caller numbering (subMbToMb false), the reverse of HandleMemorybankId.
        if ((int)node.MemorybankType != -1)
        {
            var source = invalidMemorybankIds;
            foreach (var memorybankId in memorybankIds)
                source.Add(MemoryBankConverter.ConvertMemorybankNumber(memorybankId, false, node.SupportsSubMemoryBanks));
        }
        else
            invalidMemorybankIds.AddRange(memorybankIds);
        return result;
    }

    public void SaveWritableMemoryBanks(List<ushort> writableMemoryBanks)
    {
        _writableMemoryBanksOfSelectedDevice = writableMemoryBanks;
    }

    public CommunicationResult GetMemoryBankVersions(NetworkNode node, ushort memorybankId, out byte majorVersion, out byte minorVersion)
    {
        majorVersion = 0;
        minorVersion = 0;
        if (_nfcMemoryBankHandler == null)
            return new CommunicationResult(ResultValue.Error, null);
        memorybankId = HandleMemorybankId(node, memorybankId);
        return _nfcMemoryBankHandler.GetDaliVersion(memorybankId, out majorVersion, out minorVersion);
    }

    private void HandleHeaderVersion(byte[] receivedData)
    {
        var maxNumberOfMemorybanksSector1 = MAX_NUMBER_OF_MEMORYBANKS_SECTOR1;
        TagMemoryParser parser;

        var headerVersion = receivedData[HEADER_VERSION_ADDRESS];
        // Versions 1 to 5 map to cases 0 to 4; only version 5 lowers the sector-1 bank limit from
        // 19 to 16.
        switch (headerVersion - 1)
        {
            case 0:
                parser = new ExtendedParser();
                break;
            case 1:
                parser = new BulkParser();
                break;
            case 2:
                parser = new BasicParser();
                break;
            case 3:
                parser = new StatusParser();
                break;
            case 4:
                maxNumberOfMemorybanksSector1 = MAX_NUMBER_OF_MEMORYBANKS_SECTOR1_V5;
                parser = new TrimmingParser();
                break;
            default:
                throw new NotSupportedException();
        }

        _nfcMemoryBankHandler = parser.Parse(_adapter, receivedData, maxNumberOfMemorybanksSector1);
    }

    private byte[] ReadRawData(int addressToRead, int numberOfBytesToRead)
    {
        // Splits a byte address into a block address and an offset within that block, reads enough
        // blocks to cover offset plus count, then drops the leading offset bytes and trims to the
        // requested count.
        var actualStartAddress = MemoryBankIo.SplitBlockAddress(addressToRead, out var offsetInBlock);
        var numberOfRfBlocks = MemoryBankIo.ComputeBlockIndex(offsetInBlock, numberOfBytesToRead);
        var result = MemoryBankIo.ReadBlocks(actualStartAddress, numberOfRfBlocks, out var dataFromRfTag, _adapter);
        if (result)
            return dataFromRfTag.Skip(offsetInBlock).Take(numberOfBytesToRead).ToArray();
        // Read failures surface as InvalidDataException, which HandleCapBufferContent turns into
        // false.
        throw new InvalidDataException();
    }

    private bool TryGetIndirection(byte[] receivedData, int bytePerMemorybank, out int indirectionAddress, out int bytesToRead)
    {
        // Looks only at the last whole record; trailing bytes that do not fill a record are
        // ignored, and fewer bytes than one record means no further link.
        var num = receivedData.Length / bytePerMemorybank;
        if (num <= 0)
        {
            indirectionAddress = -1;
            bytesToRead = -1;
            return false;
        }

        var memoryBankAddress = receivedData[(num - 1) * bytePerMemorybank];

        // A first byte of 0x00 marks the last record as a link: its byte at +2 is the next address
        // (a single byte) and its byte at +4 is the next length. For example, 42 bytes in 6-byte
        // records put the last record at 36, so the address is read from byte 38 and the length
        // from byte 40.
        if (memoryBankAddress == 0x00)
        {
            var memoryBankStartAddress = (num - 1) * bytePerMemorybank;
            indirectionAddress = receivedData[memoryBankStartAddress + MEMORYBANK_INDIRECTION_ADDRESS_OFFSET];
            bytesToRead = receivedData[memoryBankStartAddress + MEMORYBANK_INDIRECTION_BYTES_TO_READ_OFFSET];
            return true;
        }

        indirectionAddress = -1;
        bytesToRead = -1;
        return false;
    }

    private ushort HandleMemorybankId(NetworkNode node, ushort memorybankId)
    {
        if ((int)node.MemorybankType != -1)
            return MemoryBankConverter.ConvertMemorybankNumber(memorybankId, subMbToMb: true, node.SupportsSubMemoryBanks);
        return memorybankId;
    }

    private List<ushort> HandleMemorybankId(NetworkNode node, List<ushort> memorybankIds)
    {
        var convertedIds = new List<ushort>();
        if (memorybankIds == null || !memorybankIds.Any())
            return convertedIds;
        if ((int)node.MemorybankType != -1)
        {
            foreach (var memorybankId in memorybankIds)
                convertedIds.Add(MemoryBankConverter.ConvertMemorybankNumber(memorybankId, true, node.SupportsSubMemoryBanks));
        }
        else
            convertedIds.AddRange(memorybankIds);
        return convertedIds;
    }

    private bool HandleCapBufferContent(ref byte[] buffer, int indirectionAddr, int indirectionBytesToReadAddr, int maxHeaderLengthSector1, int headerMemorybankLength)
    {
        // The first indirection address is big-endian over two bytes. For example, 0x01 and 0x40
        // give 320, while later links use one byte.
        var position = (buffer[indirectionAddr] << 8) | buffer[indirectionAddr + 1];
        int bytesToRead = buffer[indirectionBytesToReadAddr];
        if (_adapter.EnableRf() != 0)
            return false;
        var visitedPositions = new HashSet<int>();
        try
        {
            if (bytesToRead < MEMORYBANK_HEADER_OVERHEAD)
                return false;
            visitedPositions.Add(position);
            var receivedData = ReadRawData(position, bytesToRead - MEMORYBANK_HEADER_OVERHEAD);
            // Keeps the 128-byte sector-1 header and appends each chunk read, so the parser sees
            // one contiguous record list.
            buffer = buffer.Take(maxHeaderLengthSector1).ToArray();
            buffer = buffer.Concat(receivedData).ToArray();
            while (TryGetIndirection(receivedData, headerMemorybankLength, out position, out bytesToRead))
            {
                // A repeated address would loop forever, so any revisit, like a length below the
                // overhead, aborts the whole layout.
                if (bytesToRead < MEMORYBANK_HEADER_OVERHEAD || !visitedPositions.Add(position))
                    return false;
                receivedData = ReadRawData(position, bytesToRead - MEMORYBANK_HEADER_OVERHEAD);
                buffer = buffer.Concat(receivedData).ToArray();
            }
        }
        catch (InvalidDataException)
        {
            return false;
        }
        return true;
    }

    private void ApplyOdmId(int headerVersion, byte[] bufferedDataStructure)
    {
        var odmId = 0;
        if (headerVersion > 3 && bufferedDataStructure.Length >= ODM_ID_ADDRESS_V4_V5)
        {
            // For version 4 and above, only the low five bits of byte 8 are used. For example,
            // 0x2B gives 11; older versions pass 0.
            odmId = bufferedDataStructure[ODM_ID_ADDRESS_V4_V5] & 0x1f;
        }

        _adapter.ToggleMultioneFieldUsage(odmId);
    }
}
