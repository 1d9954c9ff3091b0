using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using static Utility.FeatureSet;

namespace FeatureSrBridgeZtvOutput
{
  class SrBridgeZtvOutputFeature : SrBridgeZtvFeatureBase
  {
    #region Constants

    /// <summary>
    /// All settings live in this one memory bank. The curve selection is at offset 4, and the point
    /// table starts right after it at offset 5.
    /// </summary>
    private const UInt16 FEATURE_MB = 0x9E00;

    private const Byte ZTV_CURVE_SELECTION = 0x04;

    private const Byte USER_SPECIFIED_CURVE_START = 0x05;

    #endregion

    #region Constructors

    public SrBridgeZtvOutputFeature( ICommunicationManager commManager )
    : base( commManager )
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Overridden to return the list of memory banks used by this feature
    /// </summary>
    public override List<UInt16> UsedMemoryBanks()
    {
      return new List<UInt16>( new UInt16[] { FEATURE_MB } );
    }

    #endregion

    #region Abstract Method Implementations

    protected override void ReadCurveData( NetworkNode node )
    {
      // Reads 39 bytes from offset 4. Byte 0 is the curve selection, and the other 38 bytes hold
      // the 19 points, 2 bytes each, as the handler writes them.
      ReadMemoryBank( FEATURE_MB, ZTV_CURVE_SELECTION, 0x27, message =>
      {
        FeatureData[ SrBridgeZtvOutput.ZtvCurveSelection ].Rows.Add( new Object[] { message.Data[ 0 ] } );

        List<Tuple<Byte, Byte>> userSpecifiedCurve = new List<Tuple<Byte, Byte>>();

        Int32 curveStartIndex = 1;

        while (curveStartIndex < message.Data.Length)
        {
          // Dim level first, then voltage.
          userSpecifiedCurve.Add( new Tuple<Byte, Byte>( message.Data[ curveStartIndex ], message.Data[ curveStartIndex + 1 ] ) );

          // With 39 bytes, entries start at 1, 3, …, 37, which gives 19 points.
          curveStartIndex = curveStartIndex + 2;
        }

        FeatureData[ SrBridgeZtvOutput.UserSpecifiedCurves ].Rows.Add( new Object[] { userSpecifiedCurve } );

      }, node );
    }

    protected override void WriteCurveSelection( Byte data, NetworkNode node )
    {
      // The bank is unlocked around the write and locked again afterwards, so it stays locked
      // between writes.
      UnlockMemoryBank( FEATURE_MB, node );
      WriteMemoryBank( FEATURE_MB, ZTV_CURVE_SELECTION, new Byte[] { data }, node );
      LockMemoryBank( FEATURE_MB, node );
    }

    protected override void WriteUserCurves( Byte[] data, NetworkNode node )
    {
      UnlockMemoryBank( FEATURE_MB, node );
      WriteMemoryBank( FEATURE_MB, USER_SPECIFIED_CURVE_START, data, node );
      LockMemoryBank( FEATURE_MB, node );
    }

    #endregion
  }
}
