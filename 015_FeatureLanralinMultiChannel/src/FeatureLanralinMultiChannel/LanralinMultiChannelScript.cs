namespace FeatureLanralinMultiChannel
{
    using System.Data;
    using CommLayer;
    using CommLayerInterface;
    using FeatureGenerics.Scripts;
    using NetworkLayout;
    using Utility;

    /// <summary>
    /// <see cref="FeatureScript"/> implementation for Lanralin multichannel.
    /// </summary>
    public abstract class LanralinMultiChannelScript : FeatureScript
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LanralinMultiChannelScript" /> class.
        /// </summary>
        /// <param name="commManager">The communication manager.</param>
        protected LanralinMultiChannelScript(ICommunicationManager commManager)
            : base(commManager, null)
        {
            // Each key gets its own single-column table, registered under that same key. Reads and
            // writes look the table up by that key.
            DataTable enabled = new DataTable(FeatureSet.LanralinMultiChannel.Enabled);
            enabled.Columns.Add(FeatureSet.LanralinMultiChannel.Enabled, typeof(bool));
            FeatureData.Add(FeatureSet.LanralinMultiChannel.Enabled, enabled);

            DataTable numberOfActiveChannels = new DataTable(FeatureSet.LanralinMultiChannel.NumberOfActiveChannels);
            numberOfActiveChannels.Columns.Add(FeatureSet.LanralinMultiChannel.NumberOfActiveChannels, typeof(int));
            FeatureData.Add(FeatureSet.LanralinMultiChannel.NumberOfActiveChannels, numberOfActiveChannels);

            // The table is keyed by Channels but its column is named Current. Each row holds one
            // channel's current limit.
            DataTable channels = new DataTable(FeatureSet.LanralinMultiChannel.Channels);
            channels.Columns.Add(FeatureSet.LanralinMultiChannel.Current, typeof(int));
            FeatureData.Add(FeatureSet.LanralinMultiChannel.Channels, channels);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Read enabled status.
        /// </summary>
        public void ReadEnabled(NetworkNode node)
        {
            // The old value is cleared before queuing, so stale data is not shown while the new
            // read is pending.
            FeatureData[FeatureSet.LanralinMultiChannel.Enabled].Clear();
            this.QueueAction(() => this.ReadEnabledData(node), FeatureSet.LanralinMultiChannel.Enabled, ReadWriteStatus.ReadValue, node);
        }

        /// <summary>
        /// Write enabled status.
        /// </summary>
        public void WriteEnabled(bool enabled, NetworkNode node)
        {
            FeatureData[FeatureSet.LanralinMultiChannel.Enabled].Clear();
            this.QueueAction(() => this.WriteEnabledData(enabled, node), FeatureSet.LanralinMultiChannel.Enabled, ReadWriteStatus.WriteValue, node);
        }

        /// <summary>
        /// Reads the values.
        /// </summary>
        public void ReadValues(NetworkNode node)
        {
            // Values covers both the channel count and the channel limits. Both tables are cleared
            // together so they never mix results from different transfers.
            FeatureData[FeatureSet.LanralinMultiChannel.NumberOfActiveChannels].Clear();
            FeatureData[FeatureSet.LanralinMultiChannel.Channels].Clear();
            // The action is queued under the Values key rather than either table key, because one
            // transfer fills both tables.
            this.QueueAction(() => this.ReadValuesData(node), FeatureSet.LanralinMultiChannel.Values, ReadWriteStatus.ReadValue, node);
        }

        /// <summary>
        /// Writes the values.
        /// </summary>
        public void WriteValues(byte[] values, NetworkNode node)
        {
            // The values are sent as a raw byte array. Its layout is left to the WriteValuesData
            // implementation.
            FeatureData[FeatureSet.LanralinMultiChannel.NumberOfActiveChannels].Clear();
            FeatureData[FeatureSet.LanralinMultiChannel.Channels].Clear();
            this.QueueAction(() => this.WriteValuesData(values, node), FeatureSet.LanralinMultiChannel.Values, ReadWriteStatus.WriteValue, node);
        }

        /// <summary>
        /// Reads the Enabled.
        /// </summary>
        protected abstract void ReadEnabledData(NetworkNode node);

        /// <summary>
        /// Implements the write of Enabled.
        /// </summary>
        protected abstract void WriteEnabledData(bool enabled, NetworkNode node);

        /// <summary>
        /// Reads the values data.
        /// </summary>
        protected abstract void ReadValuesData(NetworkNode node);

        /// <summary>
        /// Writes the values data.
        /// </summary>
        protected abstract void WriteValuesData(byte[] values, NetworkNode node);

        /// <summary>
        /// Handles the enabled data.
        /// </summary>
        protected abstract void HandleEnabledData(CommunicationMessage message);

        /// <summary>
        /// Handles the values data.
        /// </summary>
        protected abstract void HandleValuesData(CommunicationMessage message);
        #endregion
    }
}
