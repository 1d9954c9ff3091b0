/*
 * Reads traceability records from one device memory bank that holds three fixed-layout records.
 * FindRecord looks for the record whose three-byte timestamp equals a given value. It reads one
 * byte per queued action, and each CompareTimeStampByte reply advances to the next byte, moves on
 * to the next record, or ends the search by setting DeterminedRecordIndex. ReadRecord queues reads
 * of one record's four fields, and ReadTraceabilityRecordField fills the RecordData buffer from
 * the replies. Search and read progress is kept in instance fields shared by these callbacks.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using FeaturesHandler.Scripts;
using FeaturesHandler.Scripts.Traceability;
using NetworkLayout;

internal class TraceabilityScript : TraceabilityScriptBase
{
    private const ushort ZENTEVIK_TRACEABILITY_MB = 0x6433;
    private const string FEATURE_NAME_RECORD_INDEX = "TraceabilityRecordIndex";
    private const string FEATURE_NAME_RECORD_DATA = "TraceabilityRecordData";

    /// <summary>
    /// Each entry is a record's base address, and its list position is the record index. The fields
    /// follow the base as 1+1+5+2 bytes, then the timestamp, so record 0's timestamp starts at
    /// 0x12+9 = 0x1B.
    /// </summary>
    private readonly List<RecordAddress> _recordAddresses = new List<RecordAddress> {
        new RecordAddress(0x12),
        new RecordAddress(0x4E),
        new RecordAddress(0x23)
    };

    private TraceabilityRecordData _recordDataReadBuffer;

    private NetworkNode _node;

    /// <summary>
    /// Target timestamp bytes with the most significant first, indexed by _currentAddress.
    /// </summary>
    private List<byte> _expectedTimeStamp;
    private int _currentRecord;
    /// <summary>
    /// Byte offset within the current record's timestamp, from 0 to 2.
    /// </summary>
    private byte _currentAddress;
    private bool _reversedSearch;
    /// <summary>
    /// Null until a search matches, and set to null when a search matches nothing.
    /// </summary>
    private int? _determinedRecordIndex;
    /// <summary>
    /// Read by ReadTraceabilityRecordField to map reply addresses. It is set only when the queued
    /// ReadRecordFields runs.
    /// </summary>
    private int _readRecordIndex;

    internal TraceabilityScript(ICommunicationManager commManager) : base(commManager)
    {
    }

    internal override int? DeterminedRecordIndex
    {
        get { return _determinedRecordIndex; }
    }

    internal override TraceabilityRecordData RecordData
    {
        get
        {
            return _recordDataReadBuffer;
        }
    }

    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> {ZENTEVIK_TRACEABILITY_MB};
    }

    internal override void FindRecord(int timeStamp, bool reversedSearch, NetworkNode node)
    {
        _reversedSearch = reversedSearch;
        _node = node;
        // Accepted timestamps are 0x0 to 0x7FFFFF, which fit in the three bytes compared below.
        if(timeStamp < 0x0)
            throw new System.ArgumentException(string.Format(Strings.ScriptMessage6, FEATURE_NAME_RECORD_INDEX, "0x0 - 0x7FFFFF"), FEATURE_NAME_RECORD_INDEX);
        if(timeStamp > 0x7FFFFF)
            throw new System.ArgumentException(string.Format(Strings.ScriptMessage6, FEATURE_NAME_RECORD_INDEX, "0x0 - 0x7FFFFF"), FEATURE_NAME_RECORD_INDEX);

        byte timeStampByte2Lsb;
        byte timeStampByte1;
        byte timeStampByte0Msb;

        TraceabilityPacker.SplitTimeStamp(timeStamp, out timeStampByte2Lsb, out timeStampByte1, out timeStampByte0Msb);
        // This order means entry i is compared with the byte at TimeStampAddress + i.
        _expectedTimeStamp = new List<byte> { timeStampByte0Msb, timeStampByte1, timeStampByte2Lsb};
        // This depends on _reversedSearch being assigned above. In reverse mode it starts at the
        // last record.
        StartSearchingAtZero();
        _currentAddress = 0x0;

        // Only the first byte read is queued here, and each later read is chained from
        // CompareTimeStampByte.
        QueueAction(ReadTimeStampByte, FEATURE_NAME_RECORD_INDEX, ReadWriteStatus.PriorityNormal, node);
    }

    internal override void ReadRecord(int recordIndex, NetworkNode node)
    {
        string recordAddressRange;

        recordAddressRange = string.Format(Strings.RangeZeroToX, _recordAddresses.Count);
        if (recordIndex < 0x0)
            throw new System.ArgumentException(string.Format(Strings.ScriptMessage6, FEATURE_NAME_RECORD_DATA, recordAddressRange), FEATURE_NAME_RECORD_DATA);
        if(recordIndex > _recordAddresses.Count - 0x1)
            throw new System.ArgumentException(string.Format(Strings.ScriptMessage6, FEATURE_NAME_RECORD_DATA, recordAddressRange), FEATURE_NAME_RECORD_DATA);

        // A new buffer is made before queueing, so RecordData shows default values until the
        // replies arrive.
        _recordDataReadBuffer = new TraceabilityRecordData();
        QueueAction(() => ReadRecordFields(recordIndex, node), FEATURE_NAME_RECORD_DATA, ReadWriteStatus.PriorityNormal, node);
    }

    private void ReadTimeStampByte()
    {
        // Example: for record 1, byte 2, this reads 0x4E+9+2 = 0x59.
        ReadMemoryBank(ZENTEVIK_TRACEABILITY_MB, (byte) (_recordAddresses[_currentRecord].TimeStampAddress + _currentAddress), 0x1, 
            CompareTimeStampByte, _node);
    }

    private void ReadRecordFields(int recordIndex, NetworkNode node)
    {
        RecordAddress recordAddr = _recordAddresses[recordIndex];
        _readRecordIndex = recordIndex;

        // All four reads share one callback, which tells them apart by reply address.
        ReadMemoryBank(ZENTEVIK_TRACEABILITY_MB, recordAddr.ProgrammerIdAddress, recordAddr.ProgrammerIdLength, ReadTraceabilityRecordField, node);
        ReadMemoryBank(ZENTEVIK_TRACEABILITY_MB, recordAddr.InterfaceIdAddress, recordAddr.InterfaceIdLength, ReadTraceabilityRecordField, node);
        ReadMemoryBank(ZENTEVIK_TRACEABILITY_MB, recordAddr.UserIdAddress, recordAddr.UserIdLength, ReadTraceabilityRecordField, node);
        ReadMemoryBank(ZENTEVIK_TRACEABILITY_MB, recordAddr.VersionAddress, recordAddr.VersionLength, ReadTraceabilityRecordField, node);
    }

    private void CompareTimeStampByte(CommunicationMessage message)
    {
        byte timeStampCurrentAddress = _expectedTimeStamp[_currentAddress];
        byte readValue = message.Data[0x0];
        if (timeStampCurrentAddress == readValue)
        {
            // The final byte (offset 2) matched, so all three bytes match and this record is the
            // result.
            if (_currentAddress >= _recordAddresses[_currentRecord].TimeStampLength - 0x1)
            {
                _determinedRecordIndex = _currentRecord;
            }
            else
            {
                _currentAddress = (byte)(_currentAddress + 0x1);
                // The next byte read is added to the existing sub-queue, so the search continues
                // as one chained operation.
                QueueActionsToExistingSubQueue(new List<Action> { ReadTimeStampByte }, FEATURE_NAME_RECORD_INDEX, ReadWriteStatus.PriorityNormal, message.Node);
            }
        }
        else
        {
            // A mismatch at any byte drops this record and restarts at byte 0 of the next record
            // in the search direction.
            if (HasNextRecordForSearch())
            {
                NextRecordForSearch();
                _currentAddress = 0x0;
                QueueActionsToExistingSubQueue(new List<Action> { ReadTimeStampByte }, FEATURE_NAME_RECORD_INDEX, ReadWriteStatus.PriorityNormal, message.Node);
            }
            else
            {
                // Every record in the search direction was tried without a full match.
                _determinedRecordIndex = null;
            }
        }
    }

    private void StartSearchingAtZero()
    {
        _currentRecord = _reversedSearch ? _recordAddresses.Count - 0x1 : 0x0;
    }

    private void NextRecordForSearch()
    {
        if (_reversedSearch)
            _currentRecord -= 0x1;
        else
            _currentRecord += 0x1;
    }

    private bool HasNextRecordForSearch()
    {
        // True while another record remains: an index above 0 when searching backward, or below
        // the last index when searching forward.
        if (_reversedSearch)
        {
            return (_currentRecord > 0x0);
        }
        else
        {
            return (_currentRecord < _recordAddresses.Count - 0x1);
        }
    }

    private void ReadTraceabilityRecordField(CommunicationMessage message)
    {
        RecordAddress recAddr = _recordAddresses[_readRecordIndex];
        int[] versionData;

        // Dispatches on message.Addr by comparing it with the field start addresses of the record
        // at _readRecordIndex. A reply at any other address is ignored.
        if (message.Addr == recAddr.ProgrammerIdAddress)
        {
            _recordDataReadBuffer.ProgrammerId = message.Data[0x0];
        }
        else if (message.Addr == recAddr.InterfaceIdAddress)
        {
            _recordDataReadBuffer.InterfaceId = message.Data[0x0];
        }
        else if (message.Addr == recAddr.UserIdAddress)
        {
            // The first of the five bytes is the most significant.
            _recordDataReadBuffer.UserId = TraceabilityPacker.BuildUserId(message.Data[0x0], message.Data[0x1], message.Data[0x2], message.Data[0x3], message.Data[0x4]);
        }
        else if (message.Addr == recAddr.VersionAddress)
        {
            versionData = TraceabilityPacker.ParseVersionFields(message.Data[0x0], message.Data[0x1]);

            _recordDataReadBuffer.ProgrammerVersionMicro = versionData[0x2];
            _recordDataReadBuffer.ProgrammerVersionMajor = versionData[0x0];
            _recordDataReadBuffer.ProgrammerVersionMinor = versionData[0x1];
            _recordDataReadBuffer.ProgrammerVersionUpdate = versionData[0x3];
        }
    }

    /// <summary>
    /// Derives every field address from the base by adding the lengths of the fields before it.
    /// These are programmer id (1), interface id (1), user id (5), version (2) and timestamp (3),
    /// so each record spans 12 bytes.
    /// </summary>
    private class RecordAddress
    {
        private readonly byte _programmerIdAddress;

        public RecordAddress(byte programmerIdAddress)
        {
            _programmerIdAddress = programmerIdAddress;
        }

        public byte ProgrammerIdAddress
        {
            get { return _programmerIdAddress; }
        }

        public byte ProgrammerIdLength
        {
            get { return 0x1; }
        }

        public byte InterfaceIdAddress
        {
            get { return (byte)(ProgrammerIdAddress + ProgrammerIdLength); }
        }

        public byte InterfaceIdLength
        {
            get { return 0x1; }
        }

        public byte UserIdAddress
        {
            get { return (byte)(InterfaceIdAddress + InterfaceIdLength); }
        }

        public byte UserIdLength
        {
            get { return 0x5; }
        }

        public byte VersionAddress
        {
            get { return (byte)(UserIdAddress + UserIdLength); }
        }

        public byte VersionLength
        {
            get { return 0x2; }
        }

        public byte TimeStampAddress
        {
            get { return (byte)(VersionAddress + VersionLength); }
        }

        public byte TimeStampLength
        {
            get { return 0x3; }
        }
    }
}
