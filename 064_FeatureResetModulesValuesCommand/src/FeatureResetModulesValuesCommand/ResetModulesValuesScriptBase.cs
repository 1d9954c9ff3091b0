/*
 * Provides the Values table and the queueing shared by concrete reset scripts. The constructor
 * registers a table with a uint seconds column and a bool flag column under the Values key, and
 * the data handler later reads that key. QueueRead and QueueWrite empty the table and then queue
 * the abstract transport operation for the node.
 */
namespace FeatureResetModulesValuesCommand
{
    using System.Data;

    using CommLayer;

    using FeatureGenerics.Scripts;

    using NetworkLayout;

    using Utility;
    using Utility.Types;

    using CommLayerInterface;

    internal abstract class ResetModulesValuesScriptBase : FeatureScript
    {
        protected ResetModulesValuesScriptBase(ICommunicationManager commManager)
            : base(commManager, null)
        {
            var valuesTable = new DataTable(FeatureSet.ResetModulesValuesCommand.Values);
            valuesTable.Columns.Add(FeatureSet.ResetModulesValuesCommand.SetLampUpTime, typeof(uint));
            valuesTable.Columns.Add(FeatureSet.ResetModulesValuesCommand.ResetEnabled, typeof(bool));
            this.FeatureData.Add(FeatureSet.ResetModulesValuesCommand.Values, valuesTable);
        }

        public void QueueRead(NetworkNode node)
        {
            // Old rows are removed first, so only results from this operation can fill the table.
            this.FeatureData[FeatureSet.ResetModulesValuesCommand.Values].Clear();
            // The queued read is tagged with ReadError and the queued write with WriteError, each
            // tied to the Values name and the node.
            this.QueueAction(() => this.PerformRead(node), FeatureSet.ResetModulesValuesCommand.Values, ReadWriteStatus.ReadError, node);
        }

        public void QueueWrite(byte[] values, NetworkNode node)
        {
            this.FeatureData[FeatureSet.ResetModulesValuesCommand.Values].Clear();
            this.QueueAction(() => this.PerformWrite(values, node), FeatureSet.ResetModulesValuesCommand.Values, ReadWriteStatus.WriteError, node);
        }

        /// <summary>
        /// Subclasses supply the device transport for the read, the write and the message send.
        /// </summary>
        protected abstract void PerformRead(NetworkNode node);

        protected abstract void PerformWrite(byte[] values, NetworkNode node);

        protected abstract void SendMessage(CommunicationMessage message);
    }
}
