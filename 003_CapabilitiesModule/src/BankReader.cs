using System;
using System.Collections.Generic;
using CapabilitiesModule;
using CommLayer;
using NetworkLayout;
using Utility.Types;

/// <summary>
/// Reads one memory bank of a node and raises <see cref="SubmbRead"/> when it is done; a reader
/// of several banks keeps its readers and what they read in the protected fields.
/// </summary>
internal abstract class BankReader
{
    protected List<BankReader> _readerList;
    protected List<Tuple<ushort, MemoryBankVersion>> _memoryBanksRead;
    protected int _readersRead;

    internal event EventHandler SubmbRead;

    internal virtual ushort Priority => 0;

    internal virtual ushort BankNumber => 0;

    internal abstract MemoryBankVersion BankVersion { get; }

    internal virtual void Read(NetworkNode node, ICommunicationManager commManager, CancellationToken cancellationToken)
    {
        ProcessNode(node, commManager, cancellationToken);
    }

    internal virtual void ProcessNode(NetworkNode node, ICommunicationManager commManager, CancellationToken cancellationToken)
    {
        ProcessNode();
    }

    /// <summary>
    /// A reader with nothing to read from the device reports its bank at once.
    /// </summary>
    internal void ProcessNode()
    {
        OnMemoryBankRead();
    }

    protected void OnMemoryBankRead()
    {
        SubmbRead?.Invoke(this, EventArgs.Empty);
    }
}
