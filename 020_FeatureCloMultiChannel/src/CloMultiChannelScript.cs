using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureClo;
using FeatureCloMultiChannel;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;
using Utility.Types;

/// <summary>
/// Base of the multi channel CLO scripts. The schedule block starts with the number of active
/// channels, followed by the scenes of each channel (time in steps, then dim level), and each
/// reply is kept in its own table: the enabled flag, the number of active channels and one table
/// per channel.
/// </summary>
internal abstract class CloMultiChannelScript : FeatureScript
{
    protected const byte ReadEnabledMessageLength = 1;

    /// <summary>
    /// Scenes per channel.
    /// </summary>
    protected const int SettingsBytesLength = FeatureScoopConfigurationOffchannelScheduler.MAXSCOOPTIME;

    protected const int SceneBytesLength = 2;

    /// <summary>
    /// The byte ahead of the scenes that holds the number of active channels.
    /// </summary>
    protected const int DefaultSceneBytesLength = 1;

    /// <summary>
    /// Where each channel's scenes start in the schedule block.
    /// </summary>
    protected const int Channel1Addr = DefaultSceneBytesLength;
    protected const int Channel2Addr = Channel1Addr + SettingsBytesLength * SceneBytesLength;
    protected const int Channel3Addr = Channel2Addr + SettingsBytesLength * SceneBytesLength;
    protected const int Channel4Addr = Channel3Addr + SettingsBytesLength * SceneBytesLength;
    protected const int Channel5Addr = Channel4Addr + SettingsBytesLength * SceneBytesLength;
    protected const int Channel6Addr = Channel5Addr + SettingsBytesLength * SceneBytesLength;

    protected CloMultiChannelScript(ICommunicationManager commManager, CancellationToken cancellationToken)
        : base(commManager, cancellationToken)
    {
        var enabled = new DataTable(FeatureSet.Clo.Enabled);
        enabled.Columns.Add(FeatureSet.Clo.Enabled, typeof(bool));
        FeatureData.Add(FeatureSet.Clo.Enabled, enabled);

        var activeChannels = new DataTable(FeatureSet.CloMultiChannel.NumberOfActiveChannels);
        activeChannels.Columns.Add(FeatureSet.CloMultiChannel.NumberOfActiveChannels, typeof(byte));
        FeatureData.Add(FeatureSet.CloMultiChannel.NumberOfActiveChannels, activeChannels);

        foreach (var channel in ChannelNames)
        {
            var scenes = new DataTable(channel);
            scenes.Columns.Add(FeatureSet.Clo.BurningTime, typeof(int));
            scenes.Columns.Add(FeatureSet.Clo.DimLevel, typeof(int));
            FeatureData.Add(channel, scenes);
        }
    }

    /// <summary>
    /// The channel settings names, channel one first.
    /// </summary>
    internal static string[] ChannelNames => new[]
    {
        FeatureSet.CloMultiChannel.ChannelOneSettings, FeatureSet.CloMultiChannel.ChannelTwoSettings,
        FeatureSet.CloMultiChannel.ChannelThreeSettings, FeatureSet.CloMultiChannel.ChannelFourSettings,
        FeatureSet.CloMultiChannel.ChannelFiveSettings, FeatureSet.CloMultiChannel.ChannelSixSettings
    };

    protected abstract void ReadEnabledData(NetworkNode node);

    protected abstract void WriteEnabledData(bool enabled, NetworkNode node);

    protected abstract void ReadValuesData(NetworkNode node, byte numberOfChannels);

    protected abstract void WriteValuesData(byte numberOfActiveChannels, List<List<CloScene>> channels, byte numberOfChannels, NetworkNode node);

    protected abstract void HandleEnabledData(CommunicationMessage message);

    protected abstract void HandleValuesData(CommunicationMessage message);

    internal void QueueReadEnabled(NetworkNode node)
    {
        FeatureData[FeatureSet.Clo.Enabled].Clear();
        QueueAction(() => ReadEnabledData(node), FeatureSet.Clo.Enabled, ReadWriteStatus.Read, node);
    }

    internal void QueueWriteEnabled(bool enabled, NetworkNode node)
    {
        QueueAction(() => WriteEnabledData(enabled, node), FeatureSet.Clo.Enabled, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Reads the number of active channels and the scenes of the first numberOfChannels channels.
    /// </summary>
    internal void QueueReadValues(NetworkNode node, byte numberOfChannels)
    {
        FeatureData[FeatureSet.CloMultiChannel.NumberOfActiveChannels].Clear();
        foreach (var channel in ChannelNames)
        {
            FeatureData[channel].Clear();
        }
        QueueAction(() => ReadValuesData(node, numberOfChannels), FeatureSet.CloMultiChannel.Values, ReadWriteStatus.Read, node);
    }

    internal void QueueWriteValues(byte numberOfActiveChannels, List<List<CloScene>> channels, byte numberOfChannels, NetworkNode node)
    {
        QueueAction(() => WriteValuesData(numberOfActiveChannels, channels, numberOfChannels, node), FeatureSet.CloMultiChannel.Values, ReadWriteStatus.Write, node);
    }
}
