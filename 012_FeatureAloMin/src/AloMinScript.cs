/*
 * Base script that owns a one-column int table stored in FeatureData under the AloMinValue key. It
 * queues read or write actions for a node, and subclasses supply the actual node access and
 * message handling. Each queue call clears the table first, so rows appended through AppendRow
 * belong only to the latest operation.
 */
using System;
using System.Data;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using Utility;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

namespace FeatureAloMin
{
    #region Script
    internal abstract class AloMinScript : FeatureScript
    {
        #region Public Methods
        protected abstract void ReadNodeValue(NetworkNode node);
        protected abstract void HandleMessage(CommunicationMessage message);
        protected abstract void ProcessNodeValue(int value, NetworkNode node);
        #endregion

        #region Constructors
        protected AloMinScript(ICommunicationManager commManager) : base(commManager, null)
        {
            // The table is named after FeatureId, while its column and dictionary key are
            // AloMinValue.
            DataTable readMinAloValueTable = new DataTable(FeatureSet.AloMin.FeatureId);
            readMinAloValueTable.Columns.Add(FeatureSet.AloMin.AloMinValue, typeof(int));
            FeatureData.Add(FeatureSet.AloMin.AloMinValue, readMinAloValueTable);
        }
        #endregion
        #region Public Methods
        internal void QueueReadNode(NetworkNode node)
        {
            // Clearing before queueing means a later read of row 0 sees the new result, not a
            // stale one.
            FeatureData[FeatureSet.AloMin.AloMinValue].Clear();
            // The lambda defers ReadNodeValue until the queue runs the action.
            QueueAction(() => ReadNodeValue(node), FeatureSet.AloMin.AloMinValue, ReadWriteStatus.Read, node);
        }

        internal void QueueWriteNode(int value, NetworkNode node)
        {
            // The range is inclusive at both ends: -1 is rejected, while 0 and AloMinValueMax are
            // accepted.
            if (value >= 0 && value <= FeatureSet.AloMin.AloMinValueMax)
            {
                // The table is cleared only for a valid value, so a rejected write leaves earlier
                // data in place.
                FeatureData[FeatureSet.AloMin.AloMinValue].Clear();
                QueueAction(() => ProcessNodeValue(value, node), FeatureSet.AloMin.AloMinValue, ReadWriteStatus.Write, node);
            }
            else
            {
                // nameof yields the literal texts "value" and "AloMinValueMax" for the message.
                throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                    nameof(value), nameof(FeatureSet.AloMin.AloMinValueMax)));
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// The single-element row matches the table's one int column.
        /// </summary>
        protected void AppendRow(int value)
        {
            FeatureData[FeatureSet.AloMin.AloMinValue].Rows.Add(new object[] { value });
        }
        #endregion
    }

    #endregion
}
