using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using System.Data;
using Utility;
using Utility.Types;

namespace FeatureDloDls
{
    /// <summary>
    /// Script for the feature handling the override and switching settings, responsible
    /// for communicating with the device.
    /// </summary>
    abstract class DloDlsScriptBase : FeatureScript
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DloDlsScriptBase"/> class.
        /// </summary>
        /// <param name="commManager">The communication manager to use for sending and receiving messages to the currently
        /// selected unit.</param>
        protected DloDlsScriptBase(ICommunicationManager commManager) : base(commManager, null)
        {
            // One single-column boolean table is registered per setting. The read handler appends
            // one row to each, and the data handler reads row 0.
            DataTable dloDls = new DataTable(FeatureSet.DloDls.Override);
            dloDls.Columns.Add(FeatureSet.DloDls.Override, typeof(bool));
            FeatureData.Add(FeatureSet.DloDls.Override, dloDls);

            DataTable switching = new DataTable(FeatureSet.DloDls.Switching);
            switching.Columns.Add(FeatureSet.DloDls.Switching, typeof(bool));
            FeatureData.Add(FeatureSet.DloDls.Switching, switching);
        }

        /// <summary>
        /// Queues reading the node.
        /// </summary>
        /// <param name="node">The node.</param>
        internal void QueueRead(NetworkNode node)
        {
            // The tables are cleared before each read, so that row 0 always holds the newest
            // response rather than a value from an earlier read.
            FeatureData[FeatureSet.DloDls.Override].Clear();
            FeatureData[FeatureSet.DloDls.Switching].Clear();

            // Reads and writes run later through the queue under the Values name, which is the
            // name that later reaches HandleFeatureDataReceived.
            QueueAction(() => OnReadNode(node), FeatureSet.DloDls.Values, ReadWriteStatus.Read, node);
        }

        /// <summary>
        /// Queues writing the node.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="node">The node.</param>
        internal void QueueWrite(byte[] data, NetworkNode node)
        {
            QueueAction(() => OnWriteNode(data, node), FeatureSet.DloDls.Values, ReadWriteStatus.Write, node);
        }

        /// <summary>
        /// The implementation of the read functionality for the feature.
        /// </summary>
        /// <param name="node">The node.</param>
        protected abstract void OnReadNode(NetworkNode node);

        /// <summary>
        /// The implementation of the write functionality for the feature.
        /// </summary>
        /// <param name="data">data.</param>
        /// <param name="node">The node.</param>
        protected abstract void OnWriteNode(byte[] data, NetworkNode node);
    }
}
