/*
 * Combines several bank readers into one: each reader's SubmbRead event appends a bank number and
 * version to a shared list, and once the list holds one entry per reader, OnMemoryBankRead is
 * called. Read resets that list and the counter before starting each reader in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CapabilitiesModule;
using CommLayer;
using NetworkLayout;
using Utility.Types;

internal class SequentialBankReader : BankReader
{
    internal SequentialBankReader(params BankReader[] readers)
    {
        _readerList = new List<BankReader>();
        _memoryBanksRead = new List<Tuple<ushort, MemoryBankVersion>>();
        _readerList.AddRange(readers);
        // Handlers are attached once here, so they stay attached across repeated Read calls.
        _readerList.ForEach(reader => reader.SubmbRead += OnReaderSubmbRead);
    }

    void OnReaderSubmbRead( object sender, EventArgs eventArgs )
    {
        // The entry is taken from the reader at the counter position rather than from sender, so
        // it relies on readers reporting in list order.
        _memoryBanksRead.Add( new Tuple<ushort, MemoryBankVersion>( _readerList[ _readersRead ].BankNumber, _readerList[_readersRead].BankVersion ) );
        if ( _memoryBanksRead.Count.Equals( _readerList.Count ) )
            OnMemoryBankRead();
        _readersRead += ValueTable.qb(5);
    }

    internal override void Read(NetworkNode node, ICommunicationManager commManager, CancellationToken cancellationToken)
    {
        _memoryBanksRead.Clear();
        _readersRead = ValueTable.qb(2);
        _readerList.ForEach(reader => reader.Read(node, commManager, cancellationToken));
    }

    internal override ushort BankNumber
    {
        // Indexes the recorded list by the same counter, so the result depends on the position the
        // counter holds when this is read.
        get { return _memoryBanksRead[_readersRead].Item1; }
    }

    internal override MemoryBankVersion BankVersion
    {
        get { return _memoryBanksRead[_readersRead].Item2; }
    }

    internal List<Tuple<ushort, MemoryBankVersion>> ReadBanks
    {
        get { return _memoryBanksRead; }
    }
}

internal class VersionedBankReader : BankReaderBase
{
    internal VersionedBankReader(int mb, int subMb ) : base( mb, subMb ) { }

    internal override MemoryBankVersion BankVersion
    {
        get { return new MemoryBankVersion( MbVersion, ValueTable.qb(2) ); }
    }
}
