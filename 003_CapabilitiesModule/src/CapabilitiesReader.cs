using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility.Types;

/// <summary>
/// Reads the capability bytes of every bank whose version has a capability layout, one byte after
/// the other, and keeps the capability of each bit that is set (only the filtered ones when a
/// filter is given). Raises <see cref="CapabilitiesRead"/> once all are read or the read is cancelled.
/// </summary>
internal class CapabilitiesReader
{
    private readonly NetworkNode _node;
    private readonly ICommunicationManager _commManager;
    private readonly Dictionary<CapabilityKey, int> _memoryBankVersions;
    private readonly CancellationToken _cancellationToken;
    private readonly List<Capability> _capabilitiesToFilter;
    private readonly Queue<Tuple<ushort, CapabilityEntry>> _entriesToRead = new Queue<Tuple<ushort, CapabilityEntry>>();
    private CapabilityEntry _entryInRead;

    internal CapabilitiesReader(NetworkNode node, ICommunicationManager commManager, Dictionary<CapabilityKey, int> memoryBankVersions,
        CancellationToken cancellationToken, List<Capability> capabilitiesToFilter)
    {
        _node = node;
        _commManager = commManager;
        _memoryBankVersions = memoryBankVersions;
        _cancellationToken = cancellationToken;
        _capabilitiesToFilter = capabilitiesToFilter;
    }

    internal event EventHandler<EventArgs> CapabilitiesRead;

    internal List<Capability> Capabilities { get; private set; }

    internal void BeginRead()
    {
        Capabilities = new List<Capability>();
        _entriesToRead.Clear();
        foreach (var bankVersion in _memoryBankVersions)
        {
            var entries = MemoryBankFactories.BuildNodeEntries(bankVersion.Key, bankVersion.Value);
            if (entries == null)
            {
                continue;
            }
            foreach (var entry in entries)
            {
                _entriesToRead.Enqueue(Tuple.Create(bankVersion.Key.Address, entry));
            }
        }
        ReadNextEntry();
    }

    private void ReadNextEntry()
    {
        if (_cancellationToken.IsCancellationRequested || _entriesToRead.Count == 0)
        {
            _entriesToRead.Clear();
            CapabilitiesRead?.Invoke(this, EventArgs.Empty);
            return;
        }

        var next = _entriesToRead.Dequeue();
        _entryInRead = next.Item2;
        _commManager.DataContainerRead(_node, next.Item1, (byte)_entryInRead.Address, 1, OnEntryRead);
    }

    private void OnEntryRead(CommunicationMessage message)
    {
        if (message.Result == Result.Success && message.Data != null && message.Data.Length > 0)
        {
            for (int bit = 0; bit < 8 && bit < _entryInRead.Capabilities.Count; bit++)
            {
                var capability = _entryInRead.Capabilities[bit];
                if ((message.Data[0] & (1 << bit)) != 0 &&
                    (_capabilitiesToFilter == null || _capabilitiesToFilter.Contains(capability)))
                {
                    Capabilities.Add(capability);
                }
            }
        }
        ReadNextEntry();
    }
}
