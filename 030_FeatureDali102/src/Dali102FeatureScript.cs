/*
 * Holds the DALI 102 feature's parameter storage and hands device work to a shared action queue.
 * The constructor registers one single-column DataTable per parameter in the inherited FeatureData
 * map, each keyed by its feature-set name. ClearFeatureData empties every one of those tables and
 * then queues ExecuteNodeAction for a node, while SetValues queues ExecuteValuesAction for a byte
 * array and a node. Both queued actions are filed under the same Values key and differ in the
 * status passed, Success or InSuccess. Subclasses supply the two abstract actions, so what
 * actually happens on a node is decided there.
 */
using CommLayerInterface;
using NetworkLayout;
using System.Data;

/// <summary>
/// Base for the concrete DALI 102 scripts; it owns the table layout in FeatureData and the
/// queueing, and leaves the node and value work to subclasses.
/// </summary>
internal abstract class Dali102FeatureScript : FeatureGenerics.Scripts.FeatureScript
{
    #region Construction

    //method to create featureData.
    protected Dali102FeatureScript(CommLayer.ICommunicationManager commManager) : base(commManager, (Utility.Types.CancellationToken)null)
    {
        // Each parameter follows the same pattern: the table name, its only column name and its
        // FeatureData key are all the same feature-set constant, so code elsewhere can reach a
        // value by that one name.
        DataTable powerOnLevel = new DataTable(Utility.FeatureSet.Dali102.PowerOnLevel);
        powerOnLevel.Columns.Add(Utility.FeatureSet.Dali102.PowerOnLevel, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.PowerOnLevel, powerOnLevel);

        DataTable systemFailureLevel = new DataTable(Utility.FeatureSet.Dali102.SystemFailureLevel);
        systemFailureLevel.Columns.Add(Utility.FeatureSet.Dali102.SystemFailureLevel, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.SystemFailureLevel, systemFailureLevel);

        DataTable minLevel = new DataTable(Utility.FeatureSet.Dali102.MinLevel);
        minLevel.Columns.Add(Utility.FeatureSet.Dali102.MinLevel, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.MinLevel, minLevel);

        DataTable maxLevel = new DataTable(Utility.FeatureSet.Dali102.MaxLevel);
        maxLevel.Columns.Add(Utility.FeatureSet.Dali102.MaxLevel, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.MaxLevel, maxLevel);

        DataTable height = new DataTable(Utility.FeatureSet.Dali102.FadeRate);
        height.Columns.Add(Utility.FeatureSet.Dali102.FadeRate, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.FadeRate, height);

        DataTable width = new DataTable(Utility.FeatureSet.Dali102.FadeTime);
        width.Columns.Add(Utility.FeatureSet.Dali102.FadeTime, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.FadeTime, width);

        DataTable extFadeTimeBase = new DataTable(Utility.FeatureSet.Dali102.ExtendedFadeTimeBase);
        DataColumn height1 = extFadeTimeBase.Columns.Add(Utility.FeatureSet.Dali102.ExtendedFadeTimeBase, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.ExtendedFadeTimeBase, extFadeTimeBase);

        DataTable extFadeTimeMult = new DataTable(Utility.FeatureSet.Dali102.ExtendedFadeTimeMultiplier);
        extFadeTimeMult.Columns.Add(Utility.FeatureSet.Dali102.ExtendedFadeTimeMultiplier, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.ExtendedFadeTimeMultiplier, extFadeTimeMult);

        DataTable shortAddress = new DataTable(Utility.FeatureSet.Dali102.ShortAddress);
        shortAddress.Columns.Add(Utility.FeatureSet.Dali102.ShortAddress, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.ShortAddress, shortAddress);

        DataTable operatingMode = new DataTable(Utility.FeatureSet.Dali102.OperatingMode);
        operatingMode.Columns.Add(Utility.FeatureSet.Dali102.OperatingMode, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.OperatingMode, operatingMode);

        // GearGroups is the only table whose column is ushort rather than byte, so whatever is
        // stored here must be read as ushort.
        DataTable groupsColor = new DataTable(Utility.FeatureSet.Dali102.GearGroups);
        groupsColor.Columns.Add(Utility.FeatureSet.Dali102.GearGroups, typeof(ushort));
        FeatureData.Add(Utility.FeatureSet.Dali102.GearGroups, groupsColor);

        // Scene0 to Scene15 give sixteen scene tables, each with a single byte column, registered
        // in index order.
        DataTable scene0 = new DataTable(Utility.FeatureSet.Dali102.Scene0);
        scene0.Columns.Add(Utility.FeatureSet.Dali102.Scene0, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene0, scene0);

        DataTable scene1 = new DataTable(Utility.FeatureSet.Dali102.Scene1);
        scene1.Columns.Add(Utility.FeatureSet.Dali102.Scene1, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene1, scene1);

        DataTable scene2 = new DataTable(Utility.FeatureSet.Dali102.Scene2);
        scene2.Columns.Add(Utility.FeatureSet.Dali102.Scene2, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene2, scene2);

        DataTable scene3 = new DataTable(Utility.FeatureSet.Dali102.Scene3);
        scene3.Columns.Add(Utility.FeatureSet.Dali102.Scene3, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene3, scene3);


        DataTable scene4 = new DataTable(Utility.FeatureSet.Dali102.Scene4);
        scene4.Columns.Add(Utility.FeatureSet.Dali102.Scene4, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene4, scene4);

        DataTable scene5 = new DataTable(Utility.FeatureSet.Dali102.Scene5);
        scene5.Columns.Add(Utility.FeatureSet.Dali102.Scene5, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene5, scene5);

        DataTable scene6 = new DataTable(Utility.FeatureSet.Dali102.Scene6);
        scene6.Columns.Add(Utility.FeatureSet.Dali102.Scene6, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene6, scene6);

        DataTable scene7 = new DataTable(Utility.FeatureSet.Dali102.Scene7);
        scene7.Columns.Add(Utility.FeatureSet.Dali102.Scene7, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene7, scene7);

        DataTable scene8 = new DataTable(Utility.FeatureSet.Dali102.Scene8);
        scene8.Columns.Add(Utility.FeatureSet.Dali102.Scene8, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene8, scene8);

        DataTable scene9 = new DataTable(Utility.FeatureSet.Dali102.Scene9);
        scene9.Columns.Add(Utility.FeatureSet.Dali102.Scene9, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene9, scene9);

        DataTable scene10 = new DataTable(Utility.FeatureSet.Dali102.Scene10);
        scene10.Columns.Add(Utility.FeatureSet.Dali102.Scene10, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene10, scene10);

        DataTable scene11 = new DataTable(Utility.FeatureSet.Dali102.Scene11);
        scene11.Columns.Add(Utility.FeatureSet.Dali102.Scene11, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene11, scene11);

        DataTable scene12 = new DataTable(Utility.FeatureSet.Dali102.Scene12);
        scene12.Columns.Add(Utility.FeatureSet.Dali102.Scene12, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene12, scene12);

        DataTable scene13 = new DataTable(Utility.FeatureSet.Dali102.Scene13);
        scene13.Columns.Add(Utility.FeatureSet.Dali102.Scene13, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene13, scene13);

        DataTable scene14 = new DataTable(Utility.FeatureSet.Dali102.Scene14);
        scene14.Columns.Add(Utility.FeatureSet.Dali102.Scene14, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene14, scene14);

        DataTable scene15 = new DataTable(Utility.FeatureSet.Dali102.Scene15);
        scene15.Columns.Add(Utility.FeatureSet.Dali102.Scene15, typeof(byte));
        FeatureData.Add(Utility.FeatureSet.Dali102.Scene15, scene15);
    }
    #endregion

    #region Abstract methods

    /// <summary>
    /// Work done for a node after its feature data has been cleared; it runs only when the queue
    /// built by QueueAction invokes it, not when ClearFeatureData returns.
    /// </summary>
    protected abstract void ExecuteNodeAction(NetworkNode node);

    /// <summary>
    /// Work done with a raw byte array for a node; it is reached only through the action that
    /// SetValues queues.
    /// </summary>
    protected abstract void ExecuteValuesAction(byte[] values, NetworkNode node);

    #endregion

    #region Internal methods

    //Clears the featureData and queues the action for the node.
    internal void ClearFeatureData(NetworkNode node)
    {
        // DataTable.Clear removes the rows but keeps the columns, so the table layout from the
        // constructor stays in place for the next fill. All 27 tables, eleven parameters plus
        // sixteen scenes, are emptied before the node action is queued.
        FeatureData[Utility.FeatureSet.Dali102.PowerOnLevel].Clear();
        FeatureData[Utility.FeatureSet.Dali102.SystemFailureLevel].Clear();
        FeatureData[Utility.FeatureSet.Dali102.MinLevel].Clear();
        FeatureData[Utility.FeatureSet.Dali102.MaxLevel].Clear();
        FeatureData[Utility.FeatureSet.Dali102.FadeRate].Clear();
        FeatureData[Utility.FeatureSet.Dali102.FadeTime].Clear();
        FeatureData[Utility.FeatureSet.Dali102.ExtendedFadeTimeBase].Clear();
        FeatureData[Utility.FeatureSet.Dali102.ExtendedFadeTimeMultiplier].Clear();
        FeatureData[Utility.FeatureSet.Dali102.ShortAddress].Clear();
        FeatureData[Utility.FeatureSet.Dali102.OperatingMode].Clear();
        FeatureData[Utility.FeatureSet.Dali102.GearGroups].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene0].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene1].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene2].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene3].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene4].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene5].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene6].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene7].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene8].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene9].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene10].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene11].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene12].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene13].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene14].Clear();
        FeatureData[Utility.FeatureSet.Dali102.Scene15].Clear();
        // The lambda captures node, so the node action runs later with that same object; it is
        // queued under the Values key with status Success.
        QueueAction(() => ExecuteNodeAction(node), Utility.FeatureSet.Dali102.Values, ReadWriteStatus.Success, node);
    }

    //Queues the action for the given values of the node.
    internal void SetValues(byte[] values, NetworkNode node)
    {
        // The lambda keeps a reference to the array rather than a copy, so changes made to it
        // before the queued action runs will be seen by ExecuteValuesAction. This action is filed
        // with status InSuccess, while ClearFeatureData uses Success.
        QueueAction(() => ExecuteValuesAction(values, node), Utility.FeatureSet.Dali102.Values, ReadWriteStatus.InSuccess, node);
    }

    #endregion
}
