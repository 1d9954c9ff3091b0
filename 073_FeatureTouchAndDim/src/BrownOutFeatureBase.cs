/*
 * An abstract base that keeps a brown-out level table in FeatureData and turns read and write
 * requests into queued actions, leaving the device access to derived classes. Each queue method
 * first clears the table. A read's result therefore shows up only when a derived read callback
 * passes a value to AddBrownOutLevelRow. Writes are checked against 0..BROWN_OUT_LEVEL_MAX before
 * anything is cleared or queued.
 */
using System;
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using NetworkLayout;
using static Utility.FeatureSet;

internal abstract class BrownOutFeatureBase : FeatureGenerics.Scripts.FeatureScript
{
    internal BrownOutFeatureBase(ICommunicationManager commManager)
        : base(commManager, null)
    {
        // The table name, the column name and the FeatureData key are all the same
        // TouchAndDim.BrownOutLevel string.
        DataTable brownOutLevelTable = new DataTable(TouchAndDim.BrownOutLevel);
        brownOutLevelTable.Columns.Add(TouchAndDim.BrownOutLevel, typeof(int));
        FeatureData.Add(TouchAndDim.BrownOutLevel, brownOutLevelTable);
    }

    internal void QueueReadBrownOutLevel(NetworkNode node)
    {
        // Dropping old rows here means the table can only hold rows that were added after this
        // read was queued.
        FeatureData[TouchAndDim.BrownOutLevel].Clear();
        // The lambda captures node, and QueueAction receives it tagged with the table key and the
        // direction.
        QueueAction(() => ReadBrownOutLevel(node), TouchAndDim.BrownOutLevel, ReadWriteStatus.Read, node);
    }

    internal void QueueWriteBrownOutLevel(int brownOutLevel, NetworkNode node)
    {
        // The two bounds fail separately but with the same text.
        if (brownOutLevel < 0)
        {
            // For example, -1 is rejected here, and the message reports the allowed range as 0 to
            // the maximum.
            throw new ArgumentException(
                String.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, 0, FeatureConstants.BROWN_OUT_LEVEL_MAX));
        }
        else if(brownOutLevel > FeatureConstants.BROWN_OUT_LEVEL_MAX)
        {
            throw new ArgumentException(
                String.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, 0, FeatureConstants.BROWN_OUT_LEVEL_MAX));
        }

        // The clear only happens after validation, so a rejected value leaves the previous rows in
        // place.
        FeatureData[TouchAndDim.BrownOutLevel].Clear();
        QueueAction(() => WriteBrownOutLevel(brownOutLevel, node), TouchAndDim.BrownOutLevel, ReadWriteStatus.Write, node);
    }

    protected void AddBrownOutLevelRow(int brownOutLevel)
    {
        FeatureData[TouchAndDim.BrownOutLevel].Rows.Add(brownOutLevel);
    }

    /// <summary>
    /// Implementations report what they read through AddBrownOutLevelRow.
    /// </summary>
    protected abstract void ReadBrownOutLevel(NetworkNode node);
    protected abstract void WriteBrownOutLevel(int brownOutLevel, NetworkNode node);
}
