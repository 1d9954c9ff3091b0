/*
 * Prepares a traceability view model for its feature version. It chooses which content formats are
 * offered and how many bytes of additional info are allowed. It then sets the format identifier's
 * range and starting value, and the additional-info bound, from those choices. It throws when
 * given a view model of another type.
 */
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureOemTraceability;

internal static class OemTraceabilityConfigurator
{
  #region Constants
  /// <summary>
  /// Length in bytes for feature version 1
  /// </summary>
  private const int VERSION_1_ADDITIONAL_INFO_LENGTH = 42;

  /// <summary>
  /// Length in bytes for feature Version 2
  /// </summary>
  private const int VERSION_2_ADDITIONAL_INFO_LENGTH = 81;

  /// <summary>
  /// Default Length in bytes for feature Version 3
  /// </summary>
  private const int VERSION_3_ADDITIONAL_INFO_LENGTH = 101;

  /// <summary>
  /// Length in bytes for feature Versions 4
  /// </summary>
  private const int VERSION_4_ADDITIONAL_INFO_LENGTH = 236;
  /// <summary>
  /// Default Length in bytes for feature Versions 5
  /// </summary>
  private const int VERSION_5_ADDITIONAL_INFO_LENGTH = 101;

  /// <summary>
  /// Length in bytes for feature Versions 6
  /// </summary>
  private const int VERSION_6_ADDITIONAL_INFO_LENGTH = 236;
  #endregion

  internal static void ConfigureTraceabilityViewModel(DeviceLayerInterface.IDeviceProperties properties, FeatureViewModel viewModel)
  {
    // The `as` cast yields null instead of throwing, so the check below turns a wrong model type
    // into an InvalidCastException whose message names the feature id.
    var thisModel = viewModel as OemTraceabilityViewModelData;
    if(thisModel == null)
    {
      throw new System.InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, viewModel.FeatureId));
    }

    // Each version adds formats on top of the previous one. Version 1 offers two formats, version
    // 2 adds DEVICE_USE_UID, and versions 3 and later add IS_DEVICE_USED as well.
    switch(thisModel.FeatureVersion)
    {
      case (int)Constants.FeatureVersion.Version_1:
        thisModel.SupportedContentFormat = new Dictionary<ushort, string>()
        {
          {(ushort)Constants.FormatIdentifier.ASCII, Strings.ResourceText1},
          {(ushort)Constants.FormatIdentifier.ADDITIONALINFO_LENGTH, Strings.ResourceText4},
        };

        // Version 1 allows 42 bytes; this number becomes the AdditionalInfo upper bound at the end
        // of the method.
        thisModel.AdditionalInfoLength = VERSION_1_ADDITIONAL_INFO_LENGTH;
        break;

      case (int)Constants.FeatureVersion.Version_2:
        thisModel.SupportedContentFormat = new Dictionary<ushort, string>()
        {
          {(ushort)Constants.FormatIdentifier.ASCII, Strings.ResourceText1},
          {(ushort)Constants.FormatIdentifier.ADDITIONALINFO_LENGTH, Strings.ResourceText4},
          {(ushort)Constants.FormatIdentifier.DEVICE_USE_UID, Strings.ResourceText2}
        };

        thisModel.AdditionalInfoLength = VERSION_2_ADDITIONAL_INFO_LENGTH;
        break;

      case (int)Constants.FeatureVersion.Version_3:
        thisModel.SupportedContentFormat = new Dictionary<ushort, string>()
        {
          {(ushort)Constants.FormatIdentifier.ASCII, Strings.ResourceText1},
          {(ushort)Constants.FormatIdentifier.ADDITIONALINFO_LENGTH, Strings.ResourceText4},
          {(ushort)Constants.FormatIdentifier.IS_DEVICE_USED, Strings.ResourceText3},
          {(ushort)Constants.FormatIdentifier.DEVICE_USE_UID, Strings.ResourceText2}
        };

        thisModel.AdditionalInfoLength = VERSION_3_ADDITIONAL_INFO_LENGTH;
        break;

      case (int)Constants.FeatureVersion.Version_4:
        thisModel.SupportedContentFormat = new Dictionary<ushort, string>()
        {
          {(ushort)Constants.FormatIdentifier.ASCII, Strings.ResourceText1},
          {(ushort)Constants.FormatIdentifier.ADDITIONALINFO_LENGTH, Strings.ResourceText4},
          {(ushort)Constants.FormatIdentifier.IS_DEVICE_USED, Strings.ResourceText3},
          {(ushort)Constants.FormatIdentifier.DEVICE_USE_UID, Strings.ResourceText2}
        };

        thisModel.AdditionalInfoLength = VERSION_4_ADDITIONAL_INFO_LENGTH;
        break;


      // Version 5 keeps version 4's formats but drops back to 101 bytes, the same as version 3. It
      // is also the first listed version to set HasUseDeviceUid.
      case (int)Constants.FeatureVersion.Version_5:
        thisModel.SupportedContentFormat = new Dictionary<ushort, string>()
        {            
          {(ushort)Constants.FormatIdentifier.ASCII, Strings.ResourceText1},
          {(ushort)Constants.FormatIdentifier.ADDITIONALINFO_LENGTH, Strings.ResourceText4},
          {(ushort)Constants.FormatIdentifier.IS_DEVICE_USED, Strings.ResourceText3},
          {(ushort)Constants.FormatIdentifier.DEVICE_USE_UID, Strings.ResourceText2}
        };

        thisModel.AdditionalInfoLength = VERSION_5_ADDITIONAL_INFO_LENGTH;
        // Versions 1 to 4 never assign HasUseDeviceUid, so for them the model keeps whatever value
        // it already had.
        thisModel.HasUseDeviceUid = true;
        break;

      // Any version not listed above, including values past 5, gets version 4's formats and
      // 236-byte length, with HasUseDeviceUid set.
      default:
        thisModel.SupportedContentFormat = new Dictionary<ushort, string>()
        {
          {(ushort)Constants.FormatIdentifier.ASCII, Strings.ResourceText1},
          {(ushort)Constants.FormatIdentifier.ADDITIONALINFO_LENGTH, Strings.ResourceText4},
          {(ushort)Constants.FormatIdentifier.IS_DEVICE_USED, Strings.ResourceText3},
          {(ushort)Constants.FormatIdentifier.DEVICE_USE_UID, Strings.ResourceText2}
        };

        thisModel.AdditionalInfoLength = VERSION_4_ADDITIONAL_INFO_LENGTH;
        thisModel.HasUseDeviceUid = true;
        break;
    }

    // Every branch fills the dictionary with at least two entries, so Max and Min always have keys
    // to work on. The range spans the smallest to the largest format code offered. For version 2,
    // for example, it runs from the lowest to the highest of its three codes.
    thisModel.FormatIdentifier.Max = thisModel.SupportedContentFormat.Keys.Max();
    thisModel.FormatIdentifier.Min = thisModel.SupportedContentFormat.Keys.Min();
    // The default selection is the lowest format code offered.
    thisModel.FormatIdentifier.Value = thisModel.SupportedContentFormat.Keys.Min();
    // The bound is stored as text, so version 4 yields "236".
    thisModel.AdditionalInfo.Max = thisModel.AdditionalInfoLength.ToString();
  }
}
