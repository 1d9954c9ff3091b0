namespace FeatureCodedMainsReceiver
{
  using System;
  using Utility;
  using CommLayer;
  using FeatureGenerics;
  using FeatureGenerics.ViewModel;
  /// <summary>
  /// View Model for Coded Mains Receiver.
  /// </summary>
  public class CodedMainsReceiverViewModel : CodedMainsReceiverViewModelData
  {
    /// <summary>
    /// CodedMainsReceiverViewModel constructor
    /// </summary>
    /// <param name="featureId">Feature ID.</param>
    /// <param name="readableName">Readable name for feature.</param>
    /// <param name="featureVersion">Feature Version.</param>
    public CodedMainsReceiverViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
      : base(featureId, readableName, featureVersion, featureIdExtension)
    {
    }

    /// <summary>
    /// Copy method for CodedMainsReceiverViewModel
    /// </summary>
    /// <param name="model">View Model that has values to be assigned.</param>
    public override void Copy(FeatureViewModel model)
    {
      // Temporary suppression for base event setters
      this.UnsubscribeEvents();

      // Base copy
      base.Copy(model);

      // Enable base event setters
      this.SubscribeEvents();

      // Raised once after the copy, with events resubscribed, so listeners get one change
      // notification instead of one per parameter.
      this.InvokeViewModelChanged(false);
    }
  }
}
