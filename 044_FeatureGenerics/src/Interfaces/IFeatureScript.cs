/*
 * Describes a feature script that reads and writes memory banks on a network node, keeps results
 * as named DataTables and raises events when a feature is received, written or reset.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;

namespace FeatureGenerics.Interfaces
{
    public interface IFeatureScript
    {
        event EventHandler<FeatureEventArgs> FeatureReceived;
        event EventHandler<FeatureEventArgs> FeatureWritten;
        event EventHandler<FeatureEventArgs> FeatureReset;

        Dictionary<string, DataTable> FeatureData { get; }
        DataTable GetData(string featureName);
        List<UInt16> UsedMemoryBanks();

        /// <summary>
        /// The read result comes back through the callback rather than a return value; address and
        /// numberOfBytes are bytes, so each is limited to 0–255.
        /// </summary>
        void ReadMemoryBank(UInt16 memoryBank, byte address, byte numberOfBytes, Action<CommunicationMessage> function, 
            NetworkNode node);
        void WriteMemoryBank(UInt16 memoryBank, byte address, byte[] data, NetworkNode node);
    }
}
