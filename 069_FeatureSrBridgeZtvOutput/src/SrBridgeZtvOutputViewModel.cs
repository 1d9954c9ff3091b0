/*
 * Final view-model for the feature. Its Copy override detaches the event handlers while the base
 * class copies the other model's values, so they do not run for each copied value. It then
 * reattaches them and raises a single change notification, passing false.
 */
using System;
using FeatureGenerics.ViewModel;
using static Utility.FeatureSet;

namespace FeatureSrBridgeZtvOutput
{
  public sealed class SrBridgeZtvOutputViewModel : SrBridgeZtvOutputViewModelData
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="featureId">Unique ID of the feature.</param>
    /// <param name="readableName">readable name of the feature.</param>
    public SrBridgeZtvOutputViewModel( string featureId, string readableName, Int32 featureVersion = 1, Int32? featureIdExtension = null )
      : base( featureId, readableName, featureVersion, featureIdExtension )
    {
    }

    public override void Copy( FeatureViewModel model )
    {
      this.UnsubscribeEvents();

      base.Copy( model );

      this.SubscribeEvents();

      this.InvokeViewModelChanged( false );
    }
  }
}
