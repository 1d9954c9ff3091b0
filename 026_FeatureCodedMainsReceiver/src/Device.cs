namespace FeatureCodedMainsReceiver
{
  /// <summary>
  /// The script id the device's feature description names for the control output script.
  /// </summary>
  static class Device
  {
    public const string Id = nameof(CodedMainsReceiverScript);
  }
}
