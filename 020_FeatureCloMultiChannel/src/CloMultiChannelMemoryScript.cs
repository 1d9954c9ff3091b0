using CommLayer;
using CommLayerInterface;
using FeatureClo;
using FeatureCloMultiChannel;
using System;
using System.Collections.Generic;
using Utility;

/// <summary>
/// Reads and writes the multi channel CLO settings in the memory bank of a node.
/// </summary>
internal class CloMultiChannelMemoryScript : CloMultiChannelScript
{
    private const ushort FeatureMB = 49412;
    private const byte EnabledAddr = 4;
    private const byte StartAddress = 5;

    #region constructor
    /// <summary>
    /// Constructor for the CloMultiChannelMemoryScript class.
    /// </summary>
    /// <param name="commManager">Reference to the CommunicationManager</param>
    /// <returns>A new CloMultiChannelMemoryScript instance</returns>
    public CloMultiChannelMemoryScript(ICommunicationManager commManager)
        : base(commManager, null)
    {
    }
    #endregion constructor
    #region inquiry methods

    /// <summary>
    /// Returns a list of the memory banks being used by this feature.  All memory bank utilized by this
    /// feature must be returned.
    /// </summary>
    /// <returns>A generic list of memory bank values used by this feature</returns>
    public override List<ushort> UsedMemoryBanks()
    {
        return new List<ushort> { FeatureMB };
    }
    #endregion inquiry methods
    #region Base class overrides - data reads

    /// <summary>
    /// Reads if the feature is enabled from the node and calls HandleEnabledData when completed
    /// </summary>
    /// <param name="node">The node instance to read from.</param>
    protected override void ReadEnabledData(NetworkLayout.NetworkNode node)
    {
        ReadMemoryBank(FeatureMB, EnabledAddr, ReadEnabledMessageLength, HandleEnabledData, node);
    }

    /// <summary>
    /// Writes if the feature is enabled to the node.
    /// </summary>
    /// <param name="enabled">Whether the feature is enabled or not.</param>
    /// <param name="node">The node instance to write to.</param>
    protected override void WriteEnabledData(bool enabled, NetworkLayout.NetworkNode node)
    {
        // Only byte 0 is set; any further bytes of the enabled message are written as zero.
        byte[] data = new byte[ReadEnabledMessageLength];
        data[0x00] = (byte)(enabled ? 0x01 : 0x00);

        UnlockMemoryBank(FeatureMB, node);
        WriteMemoryBank(FeatureMB, EnabledAddr, data, node);
        LockMemoryBank(FeatureMB, node);
    }

    /// <summary>
    /// Reads the scene values and calls HandleValuesData when completed
    /// </summary>
    /// <param name="node">The node instance to read from.</param>
    /// <param name="numberOfChannels">Number of channels for this read. this is used to calculate the byte length for the read</param>
    protected override void ReadValuesData(NetworkLayout.NetworkNode node, byte numberOfChannels)
    {
        // The count is cast to byte, so a product above 255 wraps and the read is shorter than the
        // data.
        byte numberOfBytes = (byte)((numberOfChannels * SettingsBytesLength * SceneBytesLength) + DefaultSceneBytesLength);

        ReadMemoryBank(FeatureMB, StartAddress, numberOfBytes, HandleValuesData, node);
    }

    /// <summary>
    /// Writes the scene values to the node.
    /// </summary>
    /// <param name="numberOfActiveChannels">The number of active channels.</param>
    /// <param name="channels">The list of scene values for a channel</param>
    /// <param name="numberOfChannels">The number of channels.</param>
    /// <param name="node">The node instance to write to.</param>
    protected override void WriteValuesData(byte numberOfActiveChannels, List<List<CloScene>> channels, byte numberOfChannels, NetworkLayout.NetworkNode node)
    {
        // Must match the length computed in ReadValuesData so a written block reads back with the
        // same layout.
        byte numberOfBytes = (byte)((numberOfChannels * SettingsBytesLength * SceneBytesLength) + DefaultSceneBytesLength);
        byte[] bytes = new byte[numberOfBytes];

        // Byte 0 holds the active channel count, so scene pairs start at offset 1.
        int counter = 0x01;
        bytes[0x00] = numberOfActiveChannels;
        for (int loop = 0; loop < numberOfChannels; ++loop)
        {
            List<CloScene> scenes = channels[loop];

            // Each scene takes two bytes, time then dim level; more scenes than the length allows
            // overruns the array.
            foreach (CloScene scene in scenes)
            {
                // Convert.ToByte throws OverflowException for values outside 0 to 255, before any
                // write is made.
                bytes[counter] = Convert.ToByte(scene.Time);
                bytes[counter + 1] = Convert.ToByte(scene.DimLevel);
                counter += 2;
            }
        }

        // The bank is unlocked for the write and locked again after it.
        UnlockMemoryBank(FeatureMB, node);
        WriteMemoryBank(FeatureMB, StartAddress, bytes, node);
        LockMemoryBank(FeatureMB, node);
    }
    #endregion Base class overrides - data reads

    /// <summary>
    /// Handles the enabled data returned from the node
    /// </summary>
    /// <param name="message">The message containing the enabled data reply</param>
    protected override void HandleEnabledData(CommunicationMessage message)
    {
        // Only the value 1 counts as enabled; any other byte reads as disabled.
        byte enabled = message.Data[0x00];

        FeatureData[FeatureSet.Clo.Enabled].Rows.Add(enabled == 0x01 ? true : false);
    }

    /// <summary>
    /// Handles the scene data returned from the node
    /// </summary>
    /// <param name="message">The message containing the scene data data reply</param>
    protected override void HandleValuesData(CommunicationMessage message)
    {
        Dictionary<int, string> channelsDictionary = new Dictionary<int, string>
        {
            { Channel1Addr, FeatureSet.CloMultiChannel.ChannelOneSettings },
            { Channel2Addr, FeatureSet.CloMultiChannel.ChannelTwoSettings },
            { Channel3Addr, FeatureSet.CloMultiChannel.ChannelThreeSettings },
            { Channel4Addr, FeatureSet.CloMultiChannel.ChannelFourSettings },
            { Channel5Addr, FeatureSet.CloMultiChannel.ChannelFiveSettings },
            { Channel6Addr, FeatureSet.CloMultiChannel.ChannelSixSettings }
        };

        FeatureData[FeatureSet.CloMultiChannel.NumberOfActiveChannels].Rows.Add(message.Data[0x00]);

        // Pairs before the first channel address that matches are filed under channel one.
        string channelName = FeatureSet.CloMultiChannel.ChannelOneSettings;
        // Steps two bytes per scene; an odd data length would read one byte past the end.
        for (int byteLoop = 0x01; byteLoop < message.Data.Length; byteLoop += 2)
        {
            // A channel address starts a new channel, and the pairs that follow stay with it until
            // the next address matches.
            if (channelsDictionary.ContainsKey(byteLoop))
            {
                channelName = channelsDictionary[byteLoop];
            }

            // Each row holds one scene as time then dim level.
            FeatureData[channelName].Rows.Add(message.Data[byteLoop], message.Data[byteLoop + 0x01]);
        }
    }
}
