/*
 * Defines the shared read and write flow for a multi-channel CCT feature. Subclasses supply the
 * device memory layout. The constructor registers three tables in FeatureData: default values,
 * curve count and curve records. ReadValues and WriteValues empty those tables and queue the
 * subclass's ReadValuesData or WriteValuesData for the node.
 */
using System.Data;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using JetBrains.Annotations;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

namespace FeatureCctMultiChannel
{
    /// <summary>
    ///     Feature script that implements tunable-CCT feature.
    ///     In response to read request, consequtive memory locations of a particular memory bank are read.
    ///     Once the read response is recieved, the data is stored in feature dataset in a defined format.
    ///     Similarly for write, memory bank is unlocked, the values are written and memory bank is locked.
    /// </summary>
    [UsedImplicitly]
    public abstract class CctMultiChannelScript : FeatureScript
    {
        /// <summary>
        /// ReadValuesData issues the device read, WriteValuesData stores raw bytes, and
        /// HandleValuesData decodes a read response into the tables built below.
        /// </summary>
        protected abstract void ReadValuesData(NetworkNode node);
        protected abstract void WriteValuesData(byte[] values, NetworkNode node);
        protected abstract void HandleValuesData(CommunicationMessage message);

        protected CctMultiChannelScript(ICommunicationManager commManager)
            : base(commManager)
        {
            // Column order here fixes the argument order of Rows.Add in HandleValuesData, so any
            // added or reordered column must be matched there.
            var defaultValuesTable = new DataTable(FeatureSet.CctMultiChannel.DefaultValues);
            defaultValuesTable.Columns.Add(FeatureSet.CctMultiChannel.MinCctValue, typeof (int));
            defaultValuesTable.Columns.Add(FeatureSet.CctMultiChannel.MaxCctValue, typeof (int));
            defaultValuesTable.Columns.Add(FeatureSet.CctMultiChannel.CctValue, typeof (int));
            defaultValuesTable.Columns.Add(FeatureSet.CctMultiChannel.WarmEfficacy, typeof(byte));
            defaultValuesTable.Columns.Add(FeatureSet.CctMultiChannel.ColdEfficacy, typeof(byte));
            FeatureData.Add(FeatureSet.CctMultiChannel.DefaultValues, defaultValuesTable);

            var numberOfCctCurvesTable = new DataTable(FeatureSet.CctMultiChannel.NumberOfCctCurves);
            numberOfCctCurvesTable.Columns.Add(FeatureSet.CctMultiChannel.NumberOfCctCurves, typeof(int));
            FeatureData.Add(FeatureSet.CctMultiChannel.NumberOfCctCurves, numberOfCctCurvesTable);

            var curveRecordsTable = new DataTable(FeatureSet.CctMultiChannel.CurveRecords);
            curveRecordsTable.Columns.Add(FeatureSet.CctMultiChannel.CurveValue, typeof (int));
            curveRecordsTable.Columns.Add(FeatureSet.CctMultiChannel.WarmPercentage, typeof(byte));
            curveRecordsTable.Columns.Add(FeatureSet.CctMultiChannel.ColdPercentage, typeof(byte));
            FeatureData.Add(FeatureSet.CctMultiChannel.CurveRecords, curveRecordsTable);
        }
                

        public void ReadValues(NetworkNode node)
        {
            // Emptied before queuing because the response handler only appends rows; without this,
            // a repeated read would leave old rows beside new ones.
            FeatureData[FeatureSet.CctMultiChannel.DefaultValues].Clear();
            FeatureData[FeatureSet.CctMultiChannel.CurveRecords].Clear();
            FeatureData[FeatureSet.CctMultiChannel.NumberOfCctCurves].Clear();

            // The lambda defers the subclass read until the queued action runs, tagged with the
            // Values key and Reading status for this node.
            QueueAction(() => ReadValuesData(node), FeatureSet.CctMultiChannel.Values, ReadWriteStatus.Reading, node);
        }

        public void WriteValues(byte[] values, NetworkNode node)
        {
            // Writing also empties the tables, so they hold no rows after a write until a later
            // read refills them.
            FeatureData[FeatureSet.CctMultiChannel.DefaultValues].Clear();
            FeatureData[FeatureSet.CctMultiChannel.CurveRecords].Clear();
            FeatureData[FeatureSet.CctMultiChannel.NumberOfCctCurves].Clear();

            QueueAction(() => WriteValuesData(values, node), FeatureSet.CctMultiChannel.Values, ReadWriteStatus.Writing, node);
        }
    }

}
