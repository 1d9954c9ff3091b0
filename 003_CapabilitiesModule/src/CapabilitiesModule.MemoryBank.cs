using CapabilitiesModule;
using CommLayer;
using CommLayerInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using Utility.Types;

/// <summary>
/// Reads the memory bank version data containers of the target node one after the other
/// and raises <see cref="VersionsRead"/> once all of them have been read or the read was cancelled.
/// </summary>
internal class MemoryBankVersionReader
{
    /// <summary>
    /// Data container read result offset; not used by the reads shown, which take their index from
    /// the value table instead.
    /// </summary>
    private const byte MEMORYBANK_VERSION_ADDRESS = 3;

    private readonly NetworkLayout.NetworkNode _node;
    private readonly ICommunicationManager _commManager;
    /// <summary>
    /// Pending reads, consumed front to back; only one data container read is outstanding at a
    /// time, so the order here is the order of the reads.
    /// </summary>
    private readonly Queue<CommunicationMessage> _keysToRead;
    private readonly CancellationToken _cancellationToken;

    /// <summary>
    /// Nothing is read until ReadMemoryBankVersions is called; the token is checked before every
    /// read and in every callback.
    /// </summary>
    internal MemoryBankVersionReader(NetworkLayout.NetworkNode node, ICommunicationManager commManager, CancellationToken cancellationToken)
    {
        _node = node;
        _keysToRead = new Queue<CommunicationMessage>();
        _commManager = commManager;
        _cancellationToken = cancellationToken;
    }

    internal event EventHandler VersionsRead;

    /// <summary>
    /// The versions read so far, by memory bank
    /// </summary>
    internal Dictionary<CapabilityKey, int> MemoryBankVersions { get; private set; }

    /// <summary>
    /// Depending on the <paramref name="mode"/>, reads some or all memory banks on the target node
    /// </summary>
    /// <param name="mode"><see cref="CapabilitiesMode" /> that determines what and how memory banks will be read</param>
    internal void ReadMemoryBankVersions(CapabilitiesMode mode)
    {
        // A fresh dictionary on every call, so versions from an earlier run never leak into this
        // one.
        MemoryBankVersions = new Dictionary<CapabilityKey, int>();

        #region Query Device Type
        List<FixtureFeatures> types = new List<FixtureFeatures>() { (FixtureFeatures)ValueTable.Get(44) };
        ProtocolKinds targetNodeType = DeviceTypeRegistry.ToProtocolMode(_node.Type);
        // A plain node keeps the single default feature above; a device node replaces it with one
        // feature per device type it is made of.
        NetworkLayout.DeviceNode deviceNode = _node as NetworkLayout.DeviceNode;     // If current node is a device node

        if (deviceNode != null)
        {
            // An empty DeviceType list leaves types empty, and then only banks whose Supports
            // accepts an empty list are queued.
            types.Clear();

            foreach (NetworkLayout.DeviceType type in deviceNode.DeviceType)
            {
                types.Add(DeviceTypeRegistry.ToDeviceClass(type));
            }
        }

        // At this point we have target node type and a list of device types making up the current DeviceNode
        #endregion

        #region Find memory banks we are interested in based in target node type and device types
        _keysToRead.Clear();
        // A bank is queued only if it matches both the device types and the target node type.
        foreach (CapabilityKey bank in AccessLevelKeys.CommandsFor(mode))
        {
            if (bank.Supports(types))
            {
                if (bank.Supports(targetNodeType))
                {
                    _keysToRead.Enqueue(new CommunicationMessage() { Node = _node, DC = bank.Address });
                }
            }
        }
        #endregion

        // If nothing was queued, this raises VersionsRead at once, before the method returns.
        IncrementalRead();  // This will start reading memory bank versions
    }

    /// <summary>
    /// Starts asynchronous transaction of reading the next memory bank version from the target node
    /// </summary>
    private void IncrementalRead()
    {
        // The loop runs at most once; every path ends in break, so it serves only as a block to
        // break out of.
        while (true)
        {
            // Cancellation clears the queue and raises VersionsRead itself, so no further read is
            // started.
            if (CheckAndHandleCancel())
            {
                break;
            }

            // if we read them all, then we are done
            bool completed = !_keysToRead.Any();

            if (completed)
            {
                // Raised on the thread that made the last read or ran its callback, not
                // necessarily the caller's thread.
                OnMemoryBankVersionsRead();
                break;
            }

            // Dequeue a memory bank key
            CommunicationMessage key = _keysToRead.Dequeue();

            // Read it; the callback continues with the next one
            _commManager.DataContainerRead(key.Node, key.DC, (byte)ValueTable.Get(14), (byte)ValueTable.Get(5), new DataCollector.DataChangedHandler(IncrementalRead), (TransactionIdCallback)null);

            // Stop here; the callback resumes the chain, which keeps the reads strictly
            // sequential.
            break;
        }
    }

    /// <summary>
    /// Callback invoked by CommLayer.DataCollector after having read the contents of a memory bank version
    /// Stores the version and continues reading if needed
    /// </summary>
    /// <param name="message">The message passed to the callback by the CommLayer</param>
    private void IncrementalRead(CommunicationMessage message)
    {
        while (true)
        {
            if (CheckAndHandleCancel())
            {
                break;
            }

            // Only a successful result stores a version; failed reads are skipped and the chain
            // still moves on to the next bank.
            if ((int)message.Result == ValueTable.Get(5))
            {
                ushort dc = message.DC;
                CapabilityKey key;

                // The data container id is mapped back to its memory bank key; any id not listed
                // here is stored under CommandProfile09.
                if (dc == ValueTable.Get(109))
                {
                    key = AccessLevelKeys.CommandProfile11;
                }
                else if (dc == ValueTable.Get(110))
                {
                    key = AccessLevelKeys.CommandProfile12;
                }
                else if (dc == ValueTable.Get(108))
                {
                    key = AccessLevelKeys.CommandProfile01;
                }
                else if (dc == ValueTable.Get(135))
                {
                    key = AccessLevelKeys.CommandProfile02;
                }
                else if (dc == ValueTable.Get(136))
                {
                    key = AccessLevelKeys.CommandProfile03;
                }
                else if (dc == ValueTable.Get(111))
                {
                    key = AccessLevelKeys.CommandProfile04;
                }
                else if (dc == ValueTable.Get(137))
                {
                    key = AccessLevelKeys.CommandProfile10;
                }
                else if (dc == ValueTable.Get(134))
                {
                    key = AccessLevelKeys.CommandProfile13;
                }
                else if (dc == ValueTable.Get(132))
                {
                    key = AccessLevelKeys.CommandProfile14;
                }
                else if (dc == ValueTable.Get(139))
                {
                    key = AccessLevelKeys.CommandProfile15;
                }
                else if (dc == ValueTable.Get(112))
                {
                    key = AccessLevelKeys.CommandProfile20;
                }
                else if (dc == ValueTable.Get(140))
                {
                    key = AccessLevelKeys.CommandProfile21;
                }
                else if (dc == ValueTable.Get(107))
                {
                    key = AccessLevelKeys.CommandProfile22;
                }
                else if (dc == ValueTable.Get(138))
                {
                    key = AccessLevelKeys.CommandProfile23;
                }
                else if (dc == ValueTable.Get(113))
                {
                    key = AccessLevelKeys.CommandProfile16;
                }
                else if (dc == ValueTable.Get(141))
                {
                    key = AccessLevelKeys.CommandProfile17;
                }
                else if (dc == ValueTable.Get(133))
                {
                    key = AccessLevelKeys.CommandProfile18;
                }
                else if (dc == ValueTable.Get(114))
                {
                    key = AccessLevelKeys.CommandProfile19;
                }
                else if (dc == ValueTable.Get(13))
                {
                    key = AccessLevelKeys.CommandProfile06;
                }
                else if (dc == ValueTable.Get(115))
                {
                    key = AccessLevelKeys.CommandProfile07;
                }
                else if (dc == ValueTable.Get(116))
                {
                    key = AccessLevelKeys.CommandProfile08;
                }
                else
                {
                    key = AccessLevelKeys.CommandProfile09;
                }

                // Add throws if the same key arrives twice, for example when two unlisted ids both
                // fall through to CommandProfile09.
                MemoryBankVersions.Add(key, (int)message.Data[ValueTable.Get(2)]);
            }

            // Continue incremental read transaction
            IncrementalRead();
            break;
        }
    }

    /// <summary>
    /// Copying the delegate first means a handler removed concurrently cannot cause a null call
    /// between the check and the invoke.
    /// </summary>
    private void OnMemoryBankVersionsRead()
    {
        EventHandler eventHandler = VersionsRead;

        if (eventHandler == null)
        {
            return;
        }

        eventHandler(this, new EventArgs());
    }

    /// <summary>
    /// Returns true when cancelled, after clearing the queue and raising VersionsRead; callers must
    /// stop and start no further read.
    /// </summary>
    private bool CheckAndHandleCancel()
    {
        // Single-pass loop, used only to break out early when no cancellation was requested.
        while (true)
        {
            // check for cancellation
            if (!_cancellationToken.IsCancellationRequested)
            {
                break;
            }

            // cancellation is handled by clearing the queue of all currently queued memory banks
            _keysToRead.Clear();

            // and firing the completion event
            OnMemoryBankVersionsRead();

            return true;
        }

        return false;
    }
}
