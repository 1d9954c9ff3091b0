/*
 * Writes and reads traceability session records on a network node through queued memory-bank
 * operations. A write first validates every argument against bounds read from ResourceReader, then
 * copies the values into a ProgrammerWriteContext and queues its WriteRecord. When that action
 * runs, WriteSessionData unlocks a bank, sends two data blocks, each followed by a start command
 * and a checksum, and locks the bank again. A read replaces _traceabilityData and queues
 * ReadBackContext.ReadRecords, which issues many reads that all report to OnTraceabilityDataRead.
 * That callback routes each reply by its address into either the header fields or one of the three
 * record slots.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The base class supplies queuing, memory-bank access and locking. This class adds the
/// traceability write sequence and the reply routing for reads.
/// </summary>
internal class TraceabilityHandler : TraceableFeatureScript {
    private const ushort CONTROL_COMMAND_ENTRY_MB = 25602;
    private const byte PARAMETER_7_ADDRESS = 4;
    private const byte PARAMETER_5_ADDRESS = 6;
    private const byte COMMAND_ADDRESS = 12;
    private const byte CHECKSUM_ADDR = 13;
    private const byte WRITE_SESSION_DATA_PART_1 = 0;
    private const byte WRITE_SESSION_DATA_PART_2 = 1;
    private const byte START_CONFIGURING_SESSION_CMD = 125;
    private const ushort ZENTEVIK_TRACEABILITY_MB = 25651;
    private const byte SESSION_COUNT_ADDRESS = 4;
    private const byte INTERNAL_TIME_CODE_ADDRESS = 6;
    private const byte RECORD0_PROGRAMMER_ID_ADDRESS = 9;
    private const byte RECORD0_INTERFACE_ID_ADDRESS = 10;
    private const byte RECORD0_USER_ID_ADDRESS = 11;
    private const byte RECORD0_PROGRAMMER_VERSION_ADDRESS = 16;
    private const byte RECORD0_SESSION_TIMESTAMP_ADDRESS = 18;
    private const byte RECORD1_PROGRAMMER_ID_ADDRESS = 21;
    private const byte RECORD1_INTERFACE_ID_ADDRESS = 22;
    private const byte RECORD1_USER_ID_ADDRESS = 23;
    private const byte RECORD1_PROGRAMMER_VERSION_ADDRESS = 28;
    private const byte RECORD1_SESSION_TIMESTAMP_ADDRESS = 30;
    private const byte RECORD2_PROGRAMMER_ID_ADDRESS = 33;
    private const byte RECORD2_INTERFACE_ID_ADDRESS = 34;
    private const byte RECORD2_USER_ID_ADDRESS = 35;
    private const byte RECORD2_PROGRAMMER_VERSION_ADDRESS = 40;
    private const byte RECORD2_SESSION_TIMESTAMP_ADDRESS = 42;
    private const string FEATURE_NAME = "Traceability";
    /// <summary>
    /// Filled piece by piece by OnTraceabilityDataRead as replies arrive. ProcessNode replaces it
    /// before queuing reads, so values from an earlier node are not mixed with the new ones.
    /// </summary>
    private FeaturesHandler.TraceabilityData _traceabilityData;

    internal TraceabilityHandler(CommLayer.ICommunicationManager commManager) : base(commManager) {
    }

    /// <summary>
    /// Returns whatever the read callbacks have stored so far. It holds complete data only after
    /// every queued read has answered.
    /// </summary>
    internal override FeaturesHandler.TraceabilityData Traceability {
        get {
            return _traceabilityData;
        }
    }

    /// <summary>
    /// A new list is built on each call, holding the single bank id that ReadTraceabilityData reads
    /// from.
    /// </summary>
    public override List<ushort> UsedMemoryBanks() {
        return new List<ushort>() {(ushort)ResourceReader.GetInt(110)};
    }

    /// <summary>
    /// Every argument is checked synchronously before anything is queued. Bad input throws
    /// ArgumentException and leaves no pending action.
    /// </summary>
    internal override void WriteTraceability(int programmerType, int interfaceType, long userId, Utility.SimpleVersion programmerVersion, int timeStamp, NetworkLayout.NetworkNode node) {
        // The arguments are captured in a context object because the queued Action takes no
        // parameters. WriteRecord reads them back from its fields when the queue runs it.
        ProgrammerWriteContext context = new ProgrammerWriteContext();
        {
            context.programmerType = programmerType;
        }
        {
            context.interfaceType = interfaceType;
        }
        {
            context.userId = userId;
        }
        {
            context.programmerVersion = programmerVersion;
        }
        {
            context.timeStamp = timeStamp;
        }
        {
            context.node = node;
        }
        {
            context.Owner = this;
        }

        // The lower and upper bound on the programmer type are separate checks, but both throw the
        // same message.
        if (context.programmerType < ResourceReader.GetInt(0)) {
            throw new ArgumentException(string.Format(FeaturesHandler.Scripts.Strings.ScriptMessage6, StringResolver.GetString(5905), StringResolver.GetString(5889)), StringResolver.GetString(5893));
        }

        if (context.programmerType > ResourceReader.GetInt(46)) {
            throw new ArgumentException(string.Format(FeaturesHandler.Scripts.Strings.ScriptMessage6, StringResolver.GetString(5905), StringResolver.GetString(5889)), StringResolver.GetString(5893));
        }

        // Both bounds are inclusive. The value is later cast to byte, so this range keeps it from
        // being truncated during the write.
        if (context.interfaceType < ResourceReader.GetInt(0) || context.interfaceType > ResourceReader.GetInt(46)) {
            throw new ArgumentException(string.Format(FeaturesHandler.Scripts.Strings.ScriptMessage6, StringResolver.GetString(6002), StringResolver.GetString(5889)), StringResolver.GetString(5987));
        }

        // The upper bound is exclusive here (>=), unlike the other range checks. The id must fit
        // the five bytes that WriteSessionData extracts.
        if (context.userId < ResourceReader.GetInt(0) || context.userId >= ResourceReader.GetLong(0)) {
            throw new ArgumentException(string.Format(FeaturesHandler.Scripts.Strings.ScriptMessage6, StringResolver.GetString(5969), StringResolver.GetString(5977)), StringResolver.GetString(5961));
        }

        // Each version field is bounded separately. WriteSessionData packs all four fields into
        // one ushort, so a field above its limit would spill into a neighbouring field.
        if (context.programmerVersion.Major < ResourceReader.GetInt(0) || context.programmerVersion.Major > ResourceReader.GetInt(79)) {
            throw new ArgumentException(string.Format(FeaturesHandler.Scripts.Strings.ScriptMessage6, StringResolver.GetString(5966), StringResolver.GetString(6076)), StringResolver.GetString(6051));
        }

        if (context.programmerVersion.Minor < ResourceReader.GetInt(0) || context.programmerVersion.Minor > ResourceReader.GetInt(11)) {
            throw new ArgumentException(string.Format(FeaturesHandler.Scripts.Strings.ScriptMessage6, StringResolver.GetString(6037), StringResolver.GetString(6019)), StringResolver.GetString(6051));
        }

        if (context.programmerVersion.Micro < ResourceReader.GetInt(0) || context.programmerVersion.Micro > ResourceReader.GetInt(79)) {
            throw new ArgumentException(string.Format(FeaturesHandler.Scripts.Strings.ScriptMessage6, StringResolver.GetString(6022), StringResolver.GetString(6076)), StringResolver.GetString(6051));
        }

        if (context.programmerVersion.Update < ResourceReader.GetInt(0) || context.programmerVersion.Update > ResourceReader.GetInt(46)) {
            throw new ArgumentException(string.Format(FeaturesHandler.Scripts.Strings.ScriptMessage6, StringResolver.GetString(6132), StringResolver.GetString(5889)), StringResolver.GetString(6051));
        }

        // Only an upper bound is applied to the timestamp before it is split into three bytes.
        if (context.timeStamp > ResourceReader.GetInt(111)) {
            throw new ArgumentException(string.Format(FeaturesHandler.Scripts.Strings.ScriptMessage6, StringResolver.GetString(6117), StringResolver.GetString(6126)), StringResolver.GetString(6107));
        }

        // Queues the write against the given node with a status value read from ResourceReader.
        // The actual bus traffic happens later, when the queue invokes context.WriteRecord.
        QueueAction(new Action(context.WriteRecord), StringResolver.GetString(6085), (CommLayerInterface.ReadWriteStatus)ResourceReader.GetInt(21), context.node);
    }

    /// <summary>
    /// Prepares a full traceability read-back for one node. The reads are queued rather than
    /// performed here.
    /// </summary>
    internal override void ProcessNode(NetworkLayout.NetworkNode node) {
        ReadBackContext context = new ReadBackContext();
        {
            context.Owner = this;
        }
        {
            context.node = node;
        }
        {
            // Replaced before the read is queued, so replies from the new read always land in a
            // fresh object.
            _traceabilityData = new FeaturesHandler.TraceabilityData();
        }

        // This uses the same description string as the write path but a different status value.
        QueueAction(new Action(context.ReadRecords), StringResolver.GetString(6085), (CommLayerInterface.ReadWriteStatus)ResourceReader.GetInt(3), context.node);
    }

    /// <summary>
    /// Runs on the queue and performs the whole write. The order of steps is unlock, data part 1,
    /// start command, checksum, data part 2, start command, checksum, lock. Every write targets the
    /// same bank.
    /// </summary>
    private void WriteSessionData(NetworkLayout.NetworkNode node, long userId, byte programmerType, byte interfaceType, int versionMajor, int versionMinor, int versionMicro, int versionUpdate, int timeStamp) {
        // The id is cut into five bytes by shifting and masking. userIdByte0 is taken without a
        // shift, and the rest come from successively shifted copies.
        byte userIdByte0 = (byte)(userId & ResourceReader.GetInt(85));
        byte userIdByte1 = (byte)(userId >> ResourceReader.GetInt(45) & ResourceReader.GetInt(85));
        byte userIdByte2 = (byte)(userId >> ResourceReader.GetInt(60) & ResourceReader.GetInt(85));
        byte userIdByte3 = (byte)(userId >> ResourceReader.GetInt(13) & ResourceReader.GetInt(85));
        byte userIdByte4 = (byte)(userId >> ResourceReader.GetInt(12) & ResourceReader.GetInt(85));

        // The four version fields are packed into one ushort. Each step shifts the value built so
        // far left and ORs in the next field, cast to byte. Bits shifted above 16 are dropped by
        // the ushort cast.
        ushort version = (byte)versionMajor;
        version = (ushort)(version << ResourceReader.GetInt(52) | (byte)versionMinor);
        version = (ushort)(version << ResourceReader.GetInt(21) | (byte)versionMicro);
        version = (ushort)(version << ResourceReader.GetInt(62) | (byte)versionUpdate);
        // The packed version is sent as two separate bytes, low and high.
        byte versionLow = (byte)(version & ResourceReader.GetInt(85));
        byte versionHigh = (byte)(version >> ResourceReader.GetInt(45) & ResourceReader.GetInt(85));

        byte timeStampPart0, timeStampPart1, timeStampPart2;
        // TraceabilityPacker splits the timestamp into three bytes. Part 2 of the data stores them
        // in reverse order of these output names.
        TraceabilityPacker.SplitTimeStamp(timeStamp, out timeStampPart0, out timeStampPart1, out timeStampPart2);

        // The bank is unlocked before any write and locked again only after the second checksum. A
        // failure in between would leave it unlocked.
        UnlockMemoryBank((ushort)ResourceReader.GetInt(112), node);

        // Part 1 holds the five user-id bytes in reverse of their extraction order, userIdByte4
        // first, followed by the interface type and then the programmer type.
        byte[] sessionDataPart1 = new byte[ResourceReader.GetInt(45)];
        sessionDataPart1[ResourceReader.GetInt(0)] = userIdByte4;
        sessionDataPart1[ResourceReader.GetInt(4)] = userIdByte3;
        sessionDataPart1[ResourceReader.GetInt(3)] = userIdByte2;
        sessionDataPart1[ResourceReader.GetInt(62)] = userIdByte1;
        sessionDataPart1[ResourceReader.GetInt(21)] = userIdByte0;
        sessionDataPart1[ResourceReader.GetInt(52)] = interfaceType;
        sessionDataPart1[ResourceReader.GetInt(32)] = programmerType;

        // Each data block is written at one offset, and its start command and checksum go to
        // offsets shared by both blocks. Part 2 therefore reuses those two locations after part 1
        // has been confirmed.
        WriteMemoryBank((ushort)ResourceReader.GetInt(112), (byte)ResourceReader.GetInt(21), sessionDataPart1, node);

        // A one-entry command buffer whose only byte is a value read from ResourceReader. It is
        // written after the data so the device acts on data that is already in place.
        byte[] startCommand1 = new byte[ResourceReader.GetInt(4)];
        startCommand1[ResourceReader.GetInt(0)] = (byte)ResourceReader.GetInt(113);
        WriteMemoryBank((ushort)ResourceReader.GetInt(112), (byte)ResourceReader.GetInt(51), startCommand1, node);

        // This buffer repeats the start command's content, so the checksum covers the data block
        // plus the command exactly as sent.
        byte[] checksumCommand1 = new byte[ResourceReader.GetInt(4)];
        checksumCommand1[ResourceReader.GetInt(0)] = (byte)ResourceReader.GetInt(113);
        byte checksum1 = Utility.Calculation.CalculateCheckSum(sessionDataPart1, checksumCommand1);

        byte[] checksumData1 = new byte[ResourceReader.GetInt(4)];
        checksumData1[ResourceReader.GetInt(0)] = checksum1;
        // The checksum byte is written last for this block, after both the data and the command.
        WriteMemoryBank((ushort)ResourceReader.GetInt(112), (byte)ResourceReader.GetInt(75), checksumData1, node);

        // Part 2 holds the three timestamp bytes in reverse order, then the high and low version
        // bytes, then a fixed final byte read from ResourceReader.
        byte[] sessionDataPart2 = new byte[ResourceReader.GetInt(32)];
        sessionDataPart2[ResourceReader.GetInt(0)] = timeStampPart2;
        sessionDataPart2[ResourceReader.GetInt(4)] = timeStampPart1;
        sessionDataPart2[ResourceReader.GetInt(3)] = timeStampPart0;
        sessionDataPart2[ResourceReader.GetInt(62)] = versionHigh;
        sessionDataPart2[ResourceReader.GetInt(21)] = versionLow;
        sessionDataPart2[ResourceReader.GetInt(52)] = (byte)ResourceReader.GetInt(4);

        // From here, part 2 repeats part 1's data, start command and checksum pattern, with its
        // own checksum computed over part 2.
        WriteMemoryBank((ushort)ResourceReader.GetInt(112), (byte)ResourceReader.GetInt(32), sessionDataPart2, node);

        byte[] startCommand2 = new byte[ResourceReader.GetInt(4)];
        startCommand2[ResourceReader.GetInt(0)] = (byte)ResourceReader.GetInt(113);
        WriteMemoryBank((ushort)ResourceReader.GetInt(112), (byte)ResourceReader.GetInt(51), startCommand2, node);

        byte[] checksumCommand2 = new byte[ResourceReader.GetInt(4)];
        checksumCommand2[ResourceReader.GetInt(0)] = (byte)ResourceReader.GetInt(113);
        byte checksum2 = Utility.Calculation.CalculateCheckSum(sessionDataPart2, checksumCommand2);

        byte[] checksumData2 = new byte[ResourceReader.GetInt(4)];
        checksumData2[ResourceReader.GetInt(0)] = checksum2;
        WriteMemoryBank((ushort)ResourceReader.GetInt(112), (byte)ResourceReader.GetInt(75), checksumData2, node);

        // Locking comes last, so the bank stays writable for all six writes above.
        LockMemoryBank((ushort)ResourceReader.GetInt(112), node);
    }

    /// <summary>
    /// Issues one read per field, all against the same bank and all reporting to
    /// OnTraceabilityDataRead. Each start offset and length comes from ResourceReader. Because the
    /// callback routes every reply by its address, the order in which replies arrive does not
    /// change which field they fill.
    /// </summary>
    private void ReadTraceabilityData(NetworkLayout.NetworkNode node) {
        // The first two reads feed the header fields, which are the session count and the internal
        // time code.
        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(21), (byte)ResourceReader.GetInt(3), OnTraceabilityDataRead, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(32), (byte)ResourceReader.GetInt(62), OnTraceabilityDataRead, node);

        // Three groups of five reads follow, one group per record. Their lengths repeat the same
        // pattern in each group.
        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(18), (byte)ResourceReader.GetInt(4), OnTraceabilityDataRead, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(69), (byte)ResourceReader.GetInt(4), OnTraceabilityDataRead, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(17), (byte)ResourceReader.GetInt(52), OnTraceabilityDataRead, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(60), (byte)ResourceReader.GetInt(3), OnTraceabilityDataRead, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(5), (byte)ResourceReader.GetInt(62), OnTraceabilityDataRead, node);

        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(78), (byte)ResourceReader.GetInt(4), OnTraceabilityDataRead, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(114), (byte)ResourceReader.GetInt(4), OnTraceabilityDataRead, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(38), (byte)ResourceReader.GetInt(52), OnTraceabilityDataRead, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(9), (byte)ResourceReader.GetInt(3), OnTraceabilityDataRead, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(10), (byte)ResourceReader.GetInt(62), OnTraceabilityDataRead, node);

        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(35), (byte)ResourceReader.GetInt(4), OnTraceabilityDataRead, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(41), (byte)ResourceReader.GetInt(4), OnTraceabilityDataRead, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(23), (byte)ResourceReader.GetInt(52), OnTraceabilityDataRead, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(36), (byte)ResourceReader.GetInt(3), OnTraceabilityDataRead, node);
        ReadMemoryBank((ushort)ResourceReader.GetInt(110), (byte)ResourceReader.GetInt(19), (byte)ResourceReader.GetInt(62), OnTraceabilityDataRead, node);
    }

    /// <summary>
    /// Decodes one read reply into _traceabilityData. The reply's start address selects the field,
    /// and each field's bytes are taken from the start of message.Data. Any address that matches no
    /// case is ignored without error.
    /// </summary>
    private void OnTraceabilityDataRead(CommLayerInterface.CommunicationMessage message) {
        // The address is compared as offsets from several bases. A base plus a case number
        // identifies one field.
        byte address = message.Addr;

        // Addresses up to this threshold are handled by the two switches below. Higher addresses
        // fall through to the third switch and then to the final equality checks.
        if (address <= ResourceReader.GetInt(38)) {
            // Offsets from this base cover the header fields and the first three fields of the
            // record at index GetInt(0).
            switch (address - ResourceReader.GetInt(21)) {
                case 0:
                    // Two bytes form the session count. The first byte is shifted up and becomes
                    // the more significant part.
                    _traceabilityData.SessionCount = (message.Data[ResourceReader.GetInt(0)] << ResourceReader.GetInt(45)) + message.Data[ResourceReader.GetInt(4)];
                    return;
                case 2:
                    // Three bytes form the internal time code. The first byte has the largest
                    // shift, so the bytes are most-significant first.
                    _traceabilityData.InternalTimeCode = (message.Data[ResourceReader.GetInt(0)] << ResourceReader.GetInt(60)) + (message.Data[ResourceReader.GetInt(4)] << ResourceReader.GetInt(45)) + message.Data[ResourceReader.GetInt(3)];
                    return;
                case 5:
                    _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(0)].ProgrammerId = message.Data[ResourceReader.GetInt(0)];
                    return;
                case 6:
                    _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(0)].InterfaceId = message.Data[ResourceReader.GetInt(0)];
                    return;
                case 7:
                    // The five id bytes are handed to TraceabilityPacker in reply order, the same
                    // most-significant-first order that WriteSessionData uses when writing.
                    _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(0)].UserId = TraceabilityPacker.BuildUserId(message.Data[ResourceReader.GetInt(0)], message.Data[ResourceReader.GetInt(4)], message.Data[ResourceReader.GetInt(3)], message.Data[ResourceReader.GetInt(62)], message.Data[ResourceReader.GetInt(21)]);
                    return;
                // These offsets fall inside the header area but carry no field, so they end
                // processing without falling into the next switch.
                case 1:
                case 3:
                case 4:
                    return;
            }

            // Reached only by in-range addresses that the first switch did not handle. It covers
            // the version and timestamp of the record at GetInt(0), and the first three fields of
            // the record at GetInt(4).
            switch (address - ResourceReader.GetInt(60)) {
                case 0: {
                        // Two bytes are unpacked back into four version fields, the reverse of the
                        // packing in WriteSessionData.
                        int[] version = TraceabilityPacker.ParseVersionFields(message.Data[ResourceReader.GetInt(0)], message.Data[ResourceReader.GetInt(4)]);
                        _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(0)].ProgrammerVersionMajor = version[ResourceReader.GetInt(0)];
                        _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(0)].ProgrammerVersionMinor = version[ResourceReader.GetInt(4)];
                        _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(0)].ProgrammerVersionMicro = version[ResourceReader.GetInt(3)];
                        _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(0)].ProgrammerVersionUpdate = version[ResourceReader.GetInt(62)];
                    }
                    return;
                case 2:
                    // The three timestamp bytes are passed in reply order, together with the
                    // record object that SetSessionTimeStamp fills.
                    TraceabilityPacker.SetSessionTimeStamp(message.Data[ResourceReader.GetInt(0)], message.Data[ResourceReader.GetInt(4)], message.Data[ResourceReader.GetInt(3)], _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(0)]);
                    return;
                case 5:
                    _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(4)].ProgrammerId = message.Data[ResourceReader.GetInt(0)];
                    return;
                case 6:
                    _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(4)].InterfaceId = message.Data[ResourceReader.GetInt(0)];
                    return;
                case 7:
                    _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(4)].UserId = TraceabilityPacker.BuildUserId(message.Data[ResourceReader.GetInt(0)], message.Data[ResourceReader.GetInt(4)], message.Data[ResourceReader.GetInt(3)], message.Data[ResourceReader.GetInt(62)], message.Data[ResourceReader.GetInt(21)]);
                    return;
            }
            // An in-range address that matches neither switch is dropped here.
            return;
        }

        // Above the threshold, offsets from this base cover the version and timestamp of the
        // record at GetInt(4), and the first three fields of the record at GetInt(3).
        switch (address - ResourceReader.GetInt(9)) {
            case 0: {
                    int[] version = TraceabilityPacker.ParseVersionFields(message.Data[ResourceReader.GetInt(0)], message.Data[ResourceReader.GetInt(4)]);
                    _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(4)].ProgrammerVersionMajor = version[ResourceReader.GetInt(0)];
                    _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(4)].ProgrammerVersionMinor = version[ResourceReader.GetInt(4)];
                    _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(4)].ProgrammerVersionMicro = version[ResourceReader.GetInt(3)];
                    _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(4)].ProgrammerVersionUpdate = version[ResourceReader.GetInt(62)];
                }
                return;
            case 2:
                TraceabilityPacker.SetSessionTimeStamp(message.Data[ResourceReader.GetInt(0)], message.Data[ResourceReader.GetInt(4)], message.Data[ResourceReader.GetInt(3)], _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(4)]);
                return;
            case 5:
                _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(3)].ProgrammerId = message.Data[ResourceReader.GetInt(0)];
                return;
            case 6:
                _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(3)].InterfaceId = message.Data[ResourceReader.GetInt(0)];
                return;
            case 7:
                _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(3)].UserId = TraceabilityPacker.BuildUserId(message.Data[ResourceReader.GetInt(0)], message.Data[ResourceReader.GetInt(4)], message.Data[ResourceReader.GetInt(3)], message.Data[ResourceReader.GetInt(62)], message.Data[ResourceReader.GetInt(21)]);
                return;
            // Gaps between fields within this group are ignored.
            case 1:
            case 3:
            case 4:
                return;
        }

        // The last record's version and timestamp lie outside every switch range above, so they
        // are matched by exact address instead.
        if (address == ResourceReader.GetInt(36)) {
            int[] version = TraceabilityPacker.ParseVersionFields(message.Data[ResourceReader.GetInt(0)], message.Data[ResourceReader.GetInt(4)]);
            _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(3)].ProgrammerVersionMajor = version[ResourceReader.GetInt(0)];
            _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(3)].ProgrammerVersionMinor = version[ResourceReader.GetInt(4)];
            _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(3)].ProgrammerVersionMicro = version[ResourceReader.GetInt(3)];
            _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(3)].ProgrammerVersionUpdate = version[ResourceReader.GetInt(62)];
        } else if (address == ResourceReader.GetInt(19)) {
            TraceabilityPacker.SetSessionTimeStamp(message.Data[ResourceReader.GetInt(0)], message.Data[ResourceReader.GetInt(4)], message.Data[ResourceReader.GetInt(3)], _traceabilityData.TraceabilityRecords[ResourceReader.GetInt(3)]);
        }
    }

    /// <summary>
    /// Holds one write's arguments until the queue runs. The fields are public so WriteTraceability
    /// can set them directly.
    /// </summary>
    private sealed class ProgrammerWriteContext {
        public TraceabilityHandler Owner;
        public NetworkLayout.NetworkNode node;
        public long userId;
        public int programmerType;
        public int interfaceType;
        public Utility.SimpleVersion programmerVersion;
        public int timeStamp;

        /// <summary>
        /// The type values are cast to byte here. The range checks in WriteTraceability keep this
        /// cast from changing their values.
        /// </summary>
        internal void WriteRecord() {
            Owner.WriteSessionData(node, userId, (byte)programmerType, (byte)interfaceType, programmerVersion.Major, programmerVersion.Minor, programmerVersion.Micro, programmerVersion.Update, timeStamp);
        }
    }

    /// <summary>
    /// Binds the owner and node so a read can be queued as a parameterless Action.
    /// </summary>
    private sealed class ReadBackContext {
        public TraceabilityHandler Owner;
        public NetworkLayout.NetworkNode node;

        /// <summary>
        /// Runs later on the queue. At that point it only issues the reads, and the data arrives
        /// afterwards through OnTraceabilityDataRead.
        /// </summary>
        internal void ReadRecords() {
            Owner.ReadTraceabilityData(node);
        }
    }
}
