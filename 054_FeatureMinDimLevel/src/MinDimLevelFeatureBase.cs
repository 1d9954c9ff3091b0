/*
 * Sets up the device script for the minimum dim level feature, with three one-column tables in
 * FeatureData that hold the enabled flag, the configured value and the physical minimum. Each
 * internal operation clears the table it will fill. It then passes a lambda that calls an abstract
 * per-device method to QueueAction, tagged with that table's name, a read or write status and the
 * target node. Derived classes carry out the device exchange and message handling, and they use
 * the protected Add helpers to append received values to the tables.
 */
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using NetworkLayout;
using System;
using System.Data;
using static Utility.FeatureSet;

internal abstract class MinDimLevelFeatureBase : FeatureScript
{
    /// <summary>
    /// Inclusive upper bound checked by SetMinDimLevelForNode; the lower bound is 0.
    /// </summary>
    private const int MaxMinDimLevelValue = 100;

    #region Constructors

    internal MinDimLevelFeatureBase( CommLayer.ICommunicationManager commManager )
        : base( commManager )
    {
        DataTable enabledTable = new DataTable( MinDimLevel.Enabled );

        enabledTable.Columns.Add( MinDimLevel.Enabled, typeof( bool ) );

        FeatureData.Add( MinDimLevel.Enabled, enabledTable );

        DataTable valueTable = new DataTable( MinDimLevel.Value );

        valueTable.Columns.Add( MinDimLevel.Value, typeof( int ) );

        FeatureData.Add( MinDimLevel.Value, valueTable );

        DataTable physicalMinDimLevelTable = new DataTable( MinDimLevel.PhysicalMinDimLevel );

        physicalMinDimLevelTable.Columns.Add( MinDimLevel.PhysicalMinDimLevel, typeof( int ) );

        FeatureData.Add( MinDimLevel.PhysicalMinDimLevel, physicalMinDimLevelTable );

        // The seed value 0 remains until ValidateNodeState clears the table.
        DataRow dr = FeatureData[MinDimLevel.PhysicalMinDimLevel].Rows.Add( 0 ); // To avoid null reference errors when decoding, always have a single row in the table.
    }

    #endregion

    #region Methods

    internal void ResetNodeState( NetworkNode node )
    {
        FeatureData[MinDimLevel.Enabled].Clear();
        // Reset is tagged as a read of the Enabled table, not a write.
        QueueAction( () => ResetNode( node ), MinDimLevel.Enabled, ReadWriteStatus.Read, node );
    }

    internal void SetEnabledForNode( bool enabled, NetworkNode node )
    {
        FeatureData[MinDimLevel.Enabled].Clear();
        QueueAction( () => SetNodeEnabled( enabled, node ), MinDimLevel.Enabled, ReadWriteStatus.Write, node );
    }

    internal void RefreshNodeState( NetworkNode node )
    {
        FeatureData[MinDimLevel.Value].Clear();
        QueueAction( () => RefreshNode( node ), MinDimLevel.Value, ReadWriteStatus.Read, node );
    }

    internal void ValidateNodeState( NetworkNode node )
    {
        // This Clear also removes the seed row added in the constructor.
        FeatureData[MinDimLevel.PhysicalMinDimLevel].Clear();
        QueueAction( () => ValidateNode( node ), MinDimLevel.PhysicalMinDimLevel, ReadWriteStatus.Read, node );
    }

    internal void SetMinDimLevelForNode( int minDimLevelValue, NetworkNode node )
    {
        // Inclusive range: 0 and 100 pass, while -1 or 101 throws before any table is cleared or
        // anything is queued.
        if ( minDimLevelValue < 0 || minDimLevelValue > MaxMinDimLevelValue )
        {
            throw new ArgumentException( string.Format( FeatureGenericStrings.Script_FeatureValueNotWithinRange, 0, MaxMinDimLevelValue ) );
        }

        FeatureData[MinDimLevel.Value].Clear();
        // The lambda captures minDimLevelValue and node, so the queued call uses the values passed
        // here.
        QueueAction( () => SetNodeMinDimLevel( minDimLevelValue, node ), MinDimLevel.Value, ReadWriteStatus.Write, node );
    }

    protected abstract void ResetNode( NetworkNode node );

    protected abstract void SetNodeEnabled( bool enabled, NetworkNode node );

    protected abstract void RefreshNode( NetworkNode node );

    protected abstract void ValidateNode( NetworkNode node );

    protected abstract void SetNodeMinDimLevel( int value, NetworkNode node );

    protected abstract void HandleMessage( CommunicationMessage message );

    protected abstract void OnMessageReceived( CommunicationMessage message );

    protected abstract void OnPhysicalMinDimLevelReceived( CommunicationMessage message, NetworkNode node );

    /// <summary>
    /// Each Add helper appends one row to its table and does not clear it; the internal operations
    /// above clear the table before they queue.
    /// </summary>
    protected void AddMinDimLevelValueRow( int minDimLevelValue )
    {
        FeatureData[MinDimLevel.Value].Rows.Add( minDimLevelValue );
    }

    protected void AddPhysicalMinDimLevelRow( int minDimLevelValue )
    {
        FeatureData[MinDimLevel.PhysicalMinDimLevel].Rows.Add( minDimLevelValue );
    }

    protected void AddEnabledRow( bool enabled )
    {
        FeatureData[MinDimLevel.Enabled].Rows.Add( enabled );
    }

    #endregion
}
