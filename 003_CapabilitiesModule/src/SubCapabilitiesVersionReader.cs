using System;
using System.Collections.Generic;
using System.Linq;
using CapabilitiesModule;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility.Types;

/// <summary>
/// Reads the header of each memory bank the feature table keeps a wanted sub-capability in: the
/// last location at address 0 and the bank version at address 3. A bank that does not answer
/// gives no entry. Raises <see cref="VersionsRead"/> once all are read or the read is cancelled.
/// </summary>
internal class SubCapabilitiesVersionReader
{
    private const byte LAST_LOCATION_ADDRESS = 0;
    private const byte MEMORYBANK_VERSION_ADDRESS = 3;

    private readonly NetworkNode _node;
    private readonly ICommunicationManager _commManager;
    private readonly CancellationToken _cancellationToken;
    private readonly Queue<KeyValuePair<ushort, List<SubCapability>>> _banksToRead = new Queue<KeyValuePair<ushort, List<SubCapability>>>();
    private KeyValuePair<ushort, List<SubCapability>> _bankInRead;

    internal SubCapabilitiesVersionReader(NetworkNode node, ICommunicationManager commManager, CancellationToken cancellationToken)
    {
        _node = node;
        _commManager = commManager;
        _cancellationToken = cancellationToken;
    }

    internal event EventHandler<EventArgs> VersionsRead;

    internal List<VersionedSubCapability> VersionedSubCapabilities { get; private set; }

    internal void BeginRead(List<SubCapability> subCapabilities)
    {
        VersionedSubCapabilities = new List<VersionedSubCapability>();
        _banksToRead.Clear();
        var banks = BadgeHelpers.LoadVersionedSubCapabilities()
            .Where(entry => subCapabilities.Contains(entry.SubCapability))
            .GroupBy(entry => entry.MemoryBankId, entry => entry.SubCapability);
        foreach (var bank in banks)
        {
            _banksToRead.Enqueue(new KeyValuePair<ushort, List<SubCapability>>(bank.Key, bank.Distinct().ToList()));
        }
        ReadNextBank();
    }

    private void ReadNextBank()
    {
        if (_cancellationToken.IsCancellationRequested || _banksToRead.Count == 0)
        {
            _banksToRead.Clear();
            VersionsRead?.Invoke(this, EventArgs.Empty);
            return;
        }

        _bankInRead = _banksToRead.Dequeue();
        _commManager.DataContainerRead(_node, _bankInRead.Key, LAST_LOCATION_ADDRESS, MEMORYBANK_VERSION_ADDRESS + 1, OnBankRead);
    }

    private void OnBankRead(CommunicationMessage message)
    {
        if (message.Result == Result.Success && message.Data != null && message.Data.Length > MEMORYBANK_VERSION_ADDRESS)
        {
            foreach (var subCapability in _bankInRead.Value)
            {
                VersionedSubCapabilities.Add(new VersionedSubCapability
                {
                    SubCapability = subCapability,
                    MemoryBankId = _bankInRead.Key,
                    Version = new MemoryBankVersion(message.Data[LAST_LOCATION_ADDRESS], message.Data[MEMORYBANK_VERSION_ADDRESS])
                });
            }
        }
        ReadNextBank();
    }
}
