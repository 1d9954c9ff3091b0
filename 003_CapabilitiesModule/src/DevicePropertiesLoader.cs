/*
 * Reads a node's device properties and copies them into a caller-supplied DeviceProperties object.
 * The constructor narrows the memory bank versions by address and hands them to a
 * NodePropertyReader, but nothing is read until SetDeviceProperties supplies the target object and
 * queues the reads. When the reader signals completion, the handler detaches itself, applies the
 * read values using the chosen mode, and raises PropertiesLoaded.
 */
using System;
using System.Collections.Generic;
using CapabilitiesModule;
using CommLayer;
using DeviceLayerInterface;
using NetworkLayout;
using Utility.Types;

internal class DevicePropertiesLoader
{
    private readonly NodePropertyReader _propertiesReader;
    private readonly CapabilitiesMode _mode;

    private DeviceProperties _deviceProperties;

    internal DevicePropertiesLoader(
        NetworkNode node,
        ICommunicationManager commManager,
        Dictionary<CapabilityKey, int> memoryBankVersions,
        CancellationToken cancellationToken,
        CapabilitiesMode mode = CapabilitiesMode.Default,
        List<ConfigParameter> propertiesToFilter = null)
    {
        _mode = mode;
        // Only the banks kept here are passed to the reader, so any bank dropped here is never
        // read.
        var filteredMemoryBankVersions = FilterMemoryBankVersions(
            memoryBankVersions);

        _propertiesReader =
                new NodePropertyReader(
                    node,
                    commManager,
                    filteredMemoryBankVersions,
                    cancellationToken,
                    propertiesToFilter);
    }

    internal event EventHandler<EventArgs> PropertiesLoaded;

    internal void SetDeviceProperties(DeviceProperties deviceProperties)
    {
        _deviceProperties = deviceProperties;

        // Subscribing before queuing means the completion is still handled if the reader raises it
        // during QueueKeysToRead.
        _propertiesReader.PropertiesReadCompleted += OnPropertiesRead;
        _propertiesReader.QueueKeysToRead();
    }

    private static Dictionary<CapabilityKey, int> FilterMemoryBankVersions(Dictionary<CapabilityKey, int> memoryBankVersions)
    {
        var result = new Dictionary<CapabilityKey, int>();

        foreach (var keyValuePair in memoryBankVersions)
        {
            var initVar = keyValuePair.Key;

            // Only the low 16 bits of the address are tested. Values above 130, at or below 8, 12
            // and 13 are skipped, so only 9 to 11 and 14 to 130 pass. For example, 0x0001000A
            // gives 10 and is kept, while 0x00020083 gives 131 and is skipped.
            if (
                (System.UInt16)(initVar.Address & 0x0000ffff) > 130
                ||
                ((System.UInt16)(initVar.Address & 0x0000ffff) == 5)
                || ((System.UInt16)(initVar.Address & 0x0000ffff) <= 8)
                || ((System.UInt16)(initVar.Address & 0x0000ffff) == 12)
                || ((System.UInt16)(initVar.Address & 0x0000ffff) == 13)
                )
            {
                // Skip these files/blocks from being read
                continue;
            }
            result.Add(keyValuePair.Key, keyValuePair.Value);
        }
        return result;
    }
    private void OnPropertiesRead(object sender, EventArgs eventArgs)
    {
        // Detaching first makes each SetDeviceProperties call apply results once; a later
        // completion from the same reader is ignored unless the method is called again.
        _propertiesReader.PropertiesReadCompleted -= OnPropertiesRead;
        var properties =
            _propertiesReader.Properties;

        DevicePropertyReader.ApplyDeviceProperties(
            properties,
            _deviceProperties,
            _mode);

        OnPropertiesRead();
    }

    private void OnPropertiesRead()
    {
        // Copying the delegate to a local keeps an unsubscribe between the null check and the call
        // from leaving a null handler.
        var handler = PropertiesLoaded;
        if (handler == null)
        {
            return;
        }
        handler(this, new EventArgs());
    }
}
