/*
 * Entry points take calls for a node, empty the cached tables they refresh, and pass QueueAction a
 * closure over one of four abstract node operations that a subclass implements. Each queued action
 * carries a key and a priority. The Enabled setting has its own key, while the other eighteen
 * settings share the single Values key, so one queued action covers them all. Reads empty the
 * cache before queueing and use ReadWriteStatus.High. Writes leave the cache alone and use
 * ReadWriteStatus.Write. Subclasses must not be used before this constructor has filled
 * FeatureData, because each entry point indexes FeatureData by key.
 */
using System.Data;
using FeatureGenerics.Scripts;
using Utility;
using CommLayer;
using CommLayerInterface;
using System.Collections.Generic;
using NetworkLayout;

namespace FeatureCodedMains
{
    /// <summary>
    /// Keeps one single-column DataTable per coded-mains setting, keyed by its FeatureSet name, and
    /// queues node reads (at high priority) and writes.
    /// </summary>
    internal abstract class CodedMainsScript : FeatureScript
    {
        /// <summary>
        /// Registers nineteen tables. Enabled and Override hold bool, and FadeTime, FastFadeTime,
        /// FallbackDetectionTime, PowerOnLevel and Scene0 through Scene12 hold byte. Rows added
        /// later must match these column types.
        /// </summary>
        protected CodedMainsScript(ICommunicationManager commManager)
            : base(commManager)
        {
            #region Feature Data

            // The table name, its only column and its FeatureData key are the same FeatureSet
            // string, so code holding the key can reach both the table and its value column.
            DataTable enabledDataTable = new DataTable(FeatureSet.CodedMains.Enabled);
            enabledDataTable.Columns.Add(FeatureSet.CodedMains.Enabled, typeof(bool));
            FeatureData.Add(FeatureSet.CodedMains.Enabled, enabledDataTable);

            DataTable overrideDataTable = new DataTable(FeatureSet.CodedMains.Override);
            overrideDataTable.Columns.Add(FeatureSet.CodedMains.Override, typeof(bool));
            FeatureData.Add(FeatureSet.CodedMains.Override, overrideDataTable);

            DataTable fadeTimeDataTable = new DataTable(FeatureSet.CodedMains.FadeTime);
            fadeTimeDataTable.Columns.Add(FeatureSet.CodedMains.FadeTime, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.FadeTime, fadeTimeDataTable);

            DataTable fastFadeTimeDataTable = new DataTable(FeatureSet.CodedMains.FastFadeTime);
            fastFadeTimeDataTable.Columns.Add(FeatureSet.CodedMains.FastFadeTime, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.FastFadeTime, fastFadeTimeDataTable);

            DataTable fallbackDetectionTimeDataTable = new DataTable(FeatureSet.CodedMains.FallbackDetectionTime);
            fallbackDetectionTimeDataTable.Columns.Add(FeatureSet.CodedMains.FallbackDetectionTime, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.FallbackDetectionTime, fallbackDetectionTimeDataTable);

            DataTable powerOnLevelDataTable = new DataTable(FeatureSet.CodedMains.PowerOnLevel);
            powerOnLevelDataTable.Columns.Add(FeatureSet.CodedMains.PowerOnLevel, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.PowerOnLevel, powerOnLevelDataTable);

            DataTable scene0DataTable = new DataTable(FeatureSet.CodedMains.Scene0);
            scene0DataTable.Columns.Add(FeatureSet.CodedMains.Scene0, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.Scene0, scene0DataTable);

            DataTable scene1DataTable = new DataTable(FeatureSet.CodedMains.Scene1);
            scene1DataTable.Columns.Add(FeatureSet.CodedMains.Scene1, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.Scene1, scene1DataTable);

            DataTable scene2DataTable = new DataTable(FeatureSet.CodedMains.Scene2);
            scene2DataTable.Columns.Add(FeatureSet.CodedMains.Scene2, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.Scene2, scene2DataTable);

            DataTable scene3DataTable = new DataTable(FeatureSet.CodedMains.Scene3);
            scene3DataTable.Columns.Add(FeatureSet.CodedMains.Scene3, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.Scene3, scene3DataTable);

            DataTable scene4DataTable = new DataTable(FeatureSet.CodedMains.Scene4);
            scene4DataTable.Columns.Add(FeatureSet.CodedMains.Scene4, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.Scene4, scene4DataTable);

            DataTable scene5DataTable = new DataTable(FeatureSet.CodedMains.Scene5);
            scene5DataTable.Columns.Add(FeatureSet.CodedMains.Scene5, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.Scene5, scene5DataTable);

            DataTable scene6DataTable = new DataTable(FeatureSet.CodedMains.Scene6);
            scene6DataTable.Columns.Add(FeatureSet.CodedMains.Scene6, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.Scene6, scene6DataTable);

            DataTable scene7DataTable = new DataTable(FeatureSet.CodedMains.Scene7);
            scene7DataTable.Columns.Add(FeatureSet.CodedMains.Scene7, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.Scene7, scene7DataTable);

            DataTable scene8DataTable = new DataTable(FeatureSet.CodedMains.Scene8);
            scene8DataTable.Columns.Add(FeatureSet.CodedMains.Scene8, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.Scene8, scene8DataTable);

            DataTable scene9DataTable = new DataTable(FeatureSet.CodedMains.Scene9);
            scene9DataTable.Columns.Add(FeatureSet.CodedMains.Scene9, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.Scene9, scene9DataTable);

            DataTable scene10DataTable = new DataTable(FeatureSet.CodedMains.Scene10);
            scene10DataTable.Columns.Add(FeatureSet.CodedMains.Scene10, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.Scene10, scene10DataTable);

            DataTable scene11DataTable = new DataTable(FeatureSet.CodedMains.Scene11);
            scene11DataTable.Columns.Add(FeatureSet.CodedMains.Scene11, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.Scene11, scene11DataTable);

            DataTable scene12DataTable = new DataTable(FeatureSet.CodedMains.Scene12);
            scene12DataTable.Columns.Add(FeatureSet.CodedMains.Scene12, typeof(byte));
            FeatureData.Add(FeatureSet.CodedMains.Scene12, scene12DataTable);

            #endregion
        }

        /// <summary>
        /// Only the Enabled table is emptied here, and the eighteen other tables keep their rows.
        /// ApplyNodeState is queued under the Enabled key at High priority, and the node is
        /// captured by the closure for when the action runs.
        /// </summary>
        internal void ResetNode(NetworkNode node)
        {
            FeatureData[FeatureSet.CodedMains.Enabled].Clear();
            QueueAction(() => ApplyNodeState(node), FeatureSet.CodedMains.Enabled, ReadWriteStatus.High, node);
        }

        /// <summary>
        /// Nothing is cleared before this write. The enabled flag and node are captured when the
        /// call is made and passed to SetNodeEnabled under the Enabled key with Write status.
        /// </summary>
        internal void QueueEnabledUpdate(bool enabled, NetworkNode node)
        {
            QueueAction(() => SetNodeEnabled(enabled, node), FeatureSet.CodedMains.Enabled, ReadWriteStatus.Write, node);
        }

        /// <summary>
        /// Empties all eighteen setting tables except Enabled, which only ResetNode clears. Each
        /// Clear is independent, so their order has no effect. A single SyncNodeValues action is
        /// then queued.
        /// </summary>
        internal void ClearAllData(NetworkNode node)
        {
            FeatureData[FeatureSet.CodedMains.Scene8].Clear();
            FeatureData[FeatureSet.CodedMains.Scene9].Clear();
            FeatureData[FeatureSet.CodedMains.Scene10].Clear();
            FeatureData[FeatureSet.CodedMains.Scene4].Clear();
            FeatureData[FeatureSet.CodedMains.Scene5].Clear();
            FeatureData[FeatureSet.CodedMains.Scene6].Clear();
            FeatureData[FeatureSet.CodedMains.Scene7].Clear();
            FeatureData[FeatureSet.CodedMains.Scene0].Clear();
            FeatureData[FeatureSet.CodedMains.Scene1].Clear();
            FeatureData[FeatureSet.CodedMains.Scene2].Clear();
            FeatureData[FeatureSet.CodedMains.Scene11].Clear();
            FeatureData[FeatureSet.CodedMains.Scene12].Clear();
            FeatureData[FeatureSet.CodedMains.Scene3].Clear();
            FeatureData[FeatureSet.CodedMains.Override].Clear();

            FeatureData[FeatureSet.CodedMains.FadeTime].Clear();
            FeatureData[FeatureSet.CodedMains.FallbackDetectionTime].Clear();
            FeatureData[FeatureSet.CodedMains.FastFadeTime].Clear();
            FeatureData[FeatureSet.CodedMains.PowerOnLevel].Clear();

            // Queued under the shared Values key rather than a per-setting key, so one
            // High-priority action stands for the whole group of settings just cleared.
            QueueAction(() => SyncNodeValues(node), FeatureSet.CodedMains.Values, ReadWriteStatus.High, node);
        }

        /// <summary>
        /// The closure holds a reference to the caller's dictionary. If the queued action runs
        /// later, any change made to that dictionary in the meantime is what SetNodeValues
        /// receives.
        /// </summary>
        internal void QueueValuesUpdate(Dictionary<string, byte> values, NetworkNode node)
        {
            QueueAction(() => SetNodeValues(values, node), FeatureSet.CodedMains.Values, ReadWriteStatus.Write, node);
        }

        /// <summary>
        /// In this class these four operations are called only from closures handed to QueueAction,
        /// never directly by the entry points.
        /// </summary>
        protected abstract void ApplyNodeState(NetworkNode node);
        protected abstract void SetNodeEnabled(bool enabled, NetworkNode node);
        protected abstract void SyncNodeValues(NetworkNode node);
        protected abstract void SetNodeValues(Dictionary<string, byte> values, NetworkNode node);
    }
}
