/*
 * Builds memory layouts from bank versions. The constructor turns each key and version into a list
 * of bank entries once. GetFilteredBanks then picks the banks whose key supports the node's device
 * classes and protocol. If a property list is given, it also rebuilds each bank with only the
 * matching entries.
 */
using System.Collections.Generic;
using System.Linq;

internal class LayoutBuilder
{
    /// <summary>
    /// Filled only in the constructor, and afterwards only read.
    /// </summary>
    private readonly Dictionary<CapabilityKey, List<BankEntry>> _memoryBanksWithProperties =
        new Dictionary<CapabilityKey, List<BankEntry>>();

    internal LayoutBuilder(Dictionary<CapabilityKey, int> propertyMemoryBankVersions)
    {
        foreach (var propertyMemoryBankVesionPair in propertyMemoryBankVersions)
        {
            var memoryBank = MemoryBankFactories.BuildBankEntries(
                propertyMemoryBankVesionPair.Key,
                propertyMemoryBankVesionPair.Value);

            // A null result from the factory leaves that key out of every later layout.
            if (memoryBank == null)
            {
                continue;
            }
            _memoryBanksWithProperties.Add(propertyMemoryBankVesionPair.Key, memoryBank);
        }
    }

    internal MemoryLayout GetFilteredBanks(
        NetworkLayout.NetworkNode node,
        List<ConfigParameter> propertiesToFilter = null)
    {
        var deviceNode = node as NetworkLayout.DeviceNode;

        // Nodes that are not DeviceNode are matched as Generic. The later assignment compiles
        // because it has the same anonymous type shape.
        var filter = new
        {
            deviceTypes = new List<FixtureFeatures> { FixtureFeatures.Generic }
        };

        if (deviceNode != null)
        {
            // A DeviceNode with no device types ends up with an empty class list here.
            filter = new
            {
                deviceTypes = new List<FixtureFeatures>()
            };

            foreach (var deviceType in deviceNode.DeviceType)
            {
                filter.deviceTypes.Add(
                    DeviceTypeRegistry.ToDeviceClass(deviceType));
            }
        }

        var protocol =
            DeviceTypeRegistry.ToProtocolMode(node.Type);

        var layout = new MemoryLayout();

        // A bank is kept only if its key supports both the device classes and the protocol.
        var memoryBankMaps = _memoryBanksWithProperties
                                .Where(
                                    x =>
                                        x.Key.Supports(filter.deviceTypes) &&
                                            x.Key.Supports(protocol))
                                .ToDictionary(x => x.Key, x => x.Value);
        if (propertiesToFilter == null)
        {
            // ToDictionary makes a new dictionary, but its values are the builder's own entry
            // lists, so changing them changes later layouts.
            layout.MemoryBanks = memoryBankMaps;
            return layout;
        }

        var filteredMemoryBankMaps = new Dictionary<CapabilityKey, List<BankEntry>>();
        foreach (var memoryBankMap in memoryBankMaps)
        {
            var propertyInformationToAdd = new List<BankEntry>();
            bool wasAnythingAdded = false;

            foreach (var propertyItem in memoryBankMap.Value)
            {
                var conditionallyVisibleProperty = propertyItem as BitFieldRegister;
                if (conditionallyVisibleProperty != null)
                {
                    bool wasBitAdded = false;
                    // A new register is built at the same address, so the cached register's
                    // IndexMap is left untouched.
                    var newConditionallyVisibleProperty = new BitFieldRegister(conditionallyVisibleProperty.Address);

                    foreach (var indexProp in conditionallyVisibleProperty.IndexMap)
                    {
                        // For example, indexes {0: A, 1: B} with filter [B] give a copy holding
                        // only {1: B}.
                        if (propertiesToFilter.Contains(indexProp.Value))
                        {
                            newConditionallyVisibleProperty.IndexMap.Add(indexProp.Key, indexProp.Value);

                            wasAnythingAdded = true;
                            wasBitAdded = true;
                        }
                    }
                    // Do not add an empty VariableProperty
                    if (wasBitAdded)
                    {
                        propertyInformationToAdd.Add(
                                newConditionallyVisibleProperty);
                    }
                }

                // In filtered mode, an entry that is neither type is not carried into the result.
                var information = propertyItem as PropertyEntry;
                if (information != null)
                {
                    var propInfo = information;
                    if (!propertiesToFilter.Contains(propInfo.Property))
                    {
                        continue;
                    }
                    // Copied rather than reused, so the filtered layout does not share
                    // PropertyEntry objects with the cache.
                    var newInfoItem =
                        new PropertyEntry(
                            propInfo.Property,
                            propInfo.Address,
                            propInfo.Length);

                    wasAnythingAdded = true;

                    propertyInformationToAdd.Add(
                        newInfoItem);
                }
            }

            // A bank with no matching index or property is left out completely, not kept as an
            // empty list.
            if (wasAnythingAdded)
            {
                filteredMemoryBankMaps.Add(
                    memoryBankMap.Key,
                    propertyInformationToAdd);
            }
        }
        memoryBankMaps = filteredMemoryBankMaps;

        layout.MemoryBanks = memoryBankMaps;
        return layout;
    }

}
