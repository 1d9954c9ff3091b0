/*
 * Holds the cached curve data of the feature in two single-column tables in FeatureData, and turns
 * read and write requests into queued actions. The constructor creates both tables.
 * ResetCurveTables empties them and queues ReadCurveData, which a subclass implements to refill
 * them from the device. The two write methods defer WriteCurveSelection and WriteUserCurves in the
 * same way. Each queued action is tagged with a parameter key and a read or write direction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using static Utility.FeatureSet;
using Utility.Types;

namespace FeatureSrBridgeZtvOutput
{
  abstract class SrBridgeZtvFeatureBase : FeatureGenerics.Scripts.FeatureScript
  {
    #region Constructor

    protected SrBridgeZtvFeatureBase( ICommunicationManager commManager )
    : base( commManager, null )
    {
      DataTable dtabUserSpecifiedCurve = new DataTable( SrBridgeZtvOutput.ZtvCurveSelection );
      DataTable dtabUserDefinedCurve = new DataTable( SrBridgeZtvOutput.UserSpecifiedCurves );

      dtabUserSpecifiedCurve.Columns.Add( SrBridgeZtvOutput.ZtvCurveSelection, typeof( byte ) );
      // The column type is a whole list of pairs, so one row holds the entire user curve in a
      // single cell rather than one row per point.
      dtabUserDefinedCurve.Columns.Add( SrBridgeZtvOutput.UserSpecifiedCurves, typeof( List<System.Tuple<byte, byte>> ) );

      //Add to FeatureData table

      FeatureData.Add( SrBridgeZtvOutput.ZtvCurveSelection, dtabUserSpecifiedCurve );
      FeatureData.Add( SrBridgeZtvOutput.UserSpecifiedCurves, dtabUserDefinedCurve );
    }

    #endregion





    #region Methods

    internal void ResetCurveTables( NetworkNode node )
    {
      // Clearing both tables before the read is queued matters because the read adds new rows and
      // would otherwise leave them mixed with the old ones.
      FeatureData[ SrBridgeZtvOutput.ZtvCurveSelection ].Clear();
      FeatureData[ SrBridgeZtvOutput.UserSpecifiedCurves ].Clear();
      QueueAction( () => ReadCurveData( node ),
      SrBridgeZtvOutput.Values, ReadWriteStatus.ReadFromDevice, node );
    }

    internal void QueueCurveSelectionWrite( Byte data, NetworkNode node )
    {
      QueueAction( () => WriteCurveSelection( data, node ),
      SrBridgeZtvOutput.ZtvCurveSelection, ReadWriteStatus.WriteToDevice, node );
    }

    internal void QueueUserCurvesWrite( Byte[] data, NetworkNode node )
    {
      QueueAction( () => WriteUserCurves( data, node ),
      SrBridgeZtvOutput.UserSpecifiedCurves, ReadWriteStatus.WriteToDevice, node );
    }
    #endregion

    #region Abstract Methods

    protected abstract void ReadCurveData( NetworkNode node );

    protected abstract void WriteCurveSelection( Byte data, NetworkNode node );

    protected abstract void WriteUserCurves( Byte[] data, NetworkNode node );

    #endregion
  }
}
