/*
 * Checks a DALI 102 view model and, in a separate step, repairs it. ValidateModel only sets
 * warnings and messages on short address, operating mode and the min/max levels. NormalizeModel
 * applies the same three tests but writes corrected values. Both throw ArgumentException for any
 * other model type and skip models whose IsValid is false.
 */
using Utility;
using System;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureDali102
{
    public static class Dali102ModelValidator
    {
        #region Private Properties

        /// <summary>
        /// The three limits come from ColumnIndexHelper.cy and are compared as plain ints against
        /// the byte parameter values.
        /// </summary>
        private static int MaxShortAddress => ColumnIndexHelper.cy(29);

        private static int UnassignedShortAddress => ColumnIndexHelper.cy(30);

        private static int MandatoryUnitOperatingMode => ColumnIndexHelper.cy(31);

        #endregion Private Properties

        #region Internal Methods

        internal static void ValidateModel(FeatureViewModel viewModel)
        {
            // The pattern test is false for null as well, so a null model also throws
            // ArgumentException.
            if (!(viewModel is Dali102ViewModelData model))
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, FeatureNamesNonLocalized.Dali102));
            }
            else
            {
                if (model.IsValid)
                {
                    // A short address above MaxShortAddress is flagged unless it equals
                    // UnassignedShortAddress, which is accepted even though it lies above the
                    // maximum.
                    if (model.ShortAddress.Value > MaxShortAddress)
                    {
                        if (model.ShortAddress.Value != UnassignedShortAddress)
                        {
                            model.ShortAddress.Status = ParameterStatus.Warning;
                            model.ShortAddress.StatusMessage = Strings.LocalizedText07;
                        }
                    }

                    // Zero is allowed, and so is any value at or above MandatoryUnitOperatingMode;
                    // only values from one up to just below that limit are flagged.
                    if (model.OperatingMode.Value < MandatoryUnitOperatingMode)
                    {
                        if (model.OperatingMode.Value != 0)
                        {
                            model.OperatingMode.Status = ParameterStatus.Warning;
                            model.OperatingMode.StatusMessage = Strings.LocalizedText06;
                        }
                    }
                    // When MinLevel exceeds MaxLevel both parameters are flagged, and each gets
                    // its own message.
                    if(model.MinLevel.Value > model.MaxLevel.Value)
                    {
                        model.MinLevel.Status = ParameterStatus.Warning;
                        model.MaxLevel.Status = ParameterStatus.Warning;
                        model.MinLevel.StatusMessage = Strings.LocalizedText11; //to provide status message on minlvl itself
                    }
                    if (model.MinLevel.Value > model.MaxLevel.Value)
                    {
                        model.MaxLevel.StatusMessage = Strings.LocalizedText09;
                    }

                }
            }
        }

        internal static void NormalizeModel(FeatureViewModel viewModel)
        {
            if (!(viewModel is Dali102ViewModelData model))
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, FeatureNamesNonLocalized.Dali102));
            }
            else
            {
                if (model.IsValid)
                {
                    // An out-of-range short address other than UnassignedShortAddress is clamped
                    // to MaxShortAddress, and its warning state is reset.
                    if (model.ShortAddress.Value > MaxShortAddress)
                    {
                        if (model.ShortAddress.Value != UnassignedShortAddress)
                        {
                            model.ShortAddress.Value = (byte)MaxShortAddress;
                            model.ShortAddress.Status = ParameterStatus.Normal;
                            model.ShortAddress.StatusMessage = string.Empty;
                        }
                    }
                    // A nonzero operating mode below the limit is raised to
                    // MandatoryUnitOperatingMode; zero is left unchanged.
                    if (model.OperatingMode.Value < MandatoryUnitOperatingMode)
                    {
                        if (model.OperatingMode.Value != 0)
                        {
                            model.OperatingMode.Value = (byte)MandatoryUnitOperatingMode;
                            model.OperatingMode.Status = ParameterStatus.Normal;
                            model.OperatingMode.StatusMessage = string.Empty;
                        }
                    }

                    // For example, with MinLevel 200 and MaxLevel 100, MaxLevel is raised to 200
                    // and then passed through Clip.
                    if (model.MinLevel.Value > model.MaxLevel.Value)
                    {
                        model.MaxLevel.Value = model.MinLevel.Value;    //To correct the maxlevel accordingly

                        model.MaxLevel.Clip();
                    }

                    // If Clip lowered MaxLevel below MinLevel again, this step brings MinLevel
                    // down to the clipped MaxLevel and clips it as well.
                    if(model.MaxLevel.Value < model.MinLevel.Value)
                    {
                        model.MinLevel.Value = model.MaxLevel.Value;
                        model.MinLevel.Clip();
                    }
                }
            }
        }

        #endregion Internal Methods
    }
}
