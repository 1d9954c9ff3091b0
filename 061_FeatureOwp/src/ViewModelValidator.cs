using FeatureGenerics.ViewModel;
using FeatureOwp;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This class is responsible for handling the "set all passwords" button actions.
/// </summary>
internal static class ViewModelValidator
{
    /// <summary>
    /// This method is responsible for performing the actions 
    /// requested with the "set all passwords" button.
    /// </summary>
    /// <param name="viewModel">The view model to be worked with. Must not be null</param>
    internal static void ValidateViewModel(FeatureGenerics.ViewModel.FeatureViewModel viewModel)
    {
        // ArgumentException is thrown rather than ArgumentNullException, so callers that catch by
        // type must catch ArgumentException for both the null and wrong-type cases.
        if (viewModel == null)
        {
            throw new System.ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        // Any other FeatureViewModel subtype is rejected, since every later check relies on the
        // four password and verify pairs of this type.
        OwpViewModelData model = viewModel as OwpViewModelData;
        if (model == null)
        {
            throw new System.ArgumentException(String.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided, Strings.VIEWMODEL_OWP_DATA));
        }
        // Reset the statuses
        model.Password0.Status = ParameterStatus.Normal;
        model.Verify0.Status = ParameterStatus.Normal;
        model.Password1.Status = ParameterStatus.Normal;
        model.Verify1.Status = ParameterStatus.Normal;
        model.Password2.Status = ParameterStatus.Normal;
        model.Verify2.Status = ParameterStatus.Normal;
        model.Password3.Status = ParameterStatus.Normal;
        model.Verify3.Status = ParameterStatus.Normal;

        // Only do the checks if we need to set the passwords
        if (false == model.FeatureEnabled) { return; }
        // With a nonzero feature version, nothing is checked unless at least one feature is
        // selected; with version 0 the checks run even when no feature is selected.
        if (model.FeatureVersion > 0
            && (false == model.Features.Any(x => x.Selected)))
        {
            return;
        }

        CheckPasswordFieldsEntered(model);
        CheckPasswordsMatch(model);
        // Password and verify fields are range-checked separately, so a mismatched pair can carry
        // the mismatch status on one field and the range message on the other; later checks
        // overwrite a message set by earlier ones, so the final message per field comes from the
        // last failing check.
        CheckPasswordDigits(model);
        CheckVerifyDigits(model);
        // This runs last, so when all four passwords are 0 or all are 7 its message replaces any
        // mismatch or range message on those fields; with all four set to 7, every password shows
        // the second reserved message rather than nothing, since 7 itself passes the range check.
        CheckPasswordsForReservedValues(model);
    }

    /// <summary>
    /// Determines if the send to driver check box is selected or not
    /// </summary>
    /// <param name="concreteViewModel">The OWP view model to be worked with</param>
    /// <returns>True if the enabled bit will be sent to the driver</returns>
    private static bool WillEnableBitBeSentToDriver(OwpViewModelData concreteViewModel)
    {
        // A nonzero feature version always returns false, so for those versions the empty-field
        // check never runs and blank fields are only caught by the mismatch check when their
        // partner field is not also blank.
        if (concreteViewModel.FeatureVersion > 0)
        {
            return false;
        }
        if (!concreteViewModel.EnabledIsRead
            && concreteViewModel.IsEnabledInDriver
            && concreteViewModel.Features.Any(f => f.Selected == true))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Determines if all of the select features are the specified value.
    /// </summary>
    /// <param name="value">The value to search for</param>
    /// <param name="concreteViewModel">The OWP data view model being passed in</param>
    /// <returns>True if all of the select features are the specified value</returns>
    private static bool AreAllFeaturesSet(int value, OwpViewModelData concreteViewModel)
    {
        // A field that is null or empty makes the all-equal test false, so a blank field never
        // triggers the reserved-value messages; any non-empty text that is not an integer, or a
        // value outside the Int32 range, also makes the test false.
        var passwords = new List<string>
        {
            concreteViewModel.Password0.Value,
            concreteViewModel.Password1.Value,
            concreteViewModel.Password2.Value,
            concreteViewModel.Password3.Value
        };
        return passwords.All(x => string.IsNullOrEmpty(x) == false && ParsesTo(x, value));
    }

    /// <summary>
    /// Determines if all of the select features verify passwords are the specified value.
    /// </summary>
    /// <param name="value">The value to search for</param>
    /// <param name="concreteViewModel">The OWP data view model being passed in</param>
    /// <returns>True if all of the select features verify passwords are the specified value</returns>
    private static bool AreAllVerifyFeaturesSet(int value, OwpViewModelData concreteViewModel)
    {
        var verifyFields = new List<string>
        {
            concreteViewModel.Verify0.Value,
            concreteViewModel.Verify1.Value,
            concreteViewModel.Verify2.Value,
            concreteViewModel.Verify3.Value
        };
        return verifyFields.All(x => string.IsNullOrEmpty(x) == false && ParsesTo(x, value));
    }

    /// <summary>
    /// Determines if the text is an integer equal to the specified value.
    /// </summary>
    private static bool ParsesTo(string text, int value)
    {
        int parsed;
        return int.TryParse(text, out parsed) && parsed == value;
    }

    /// <summary>
    /// Determines if the text is not an integer or is an integer above seven.
    /// </summary>
    private static bool IsAboveSeven(string text)
    {
        int parsed;
        return int.TryParse(text, out parsed) == false || parsed > 7;
    }

    /// <summary>
    /// Checks the password fields for empty strings
    /// </summary>
    /// <param name="model">The OWP data view model being passed in</param>
    private static void CheckPasswordFieldsEntered(OwpViewModelData model)
    {
        // When both fields of a pair are blank they compare equal, pass the mismatch check and are
        // skipped by the range checks, so only this step can flag them.
        if (false == WillEnableBitBeSentToDriver(model))
        {
            return;
        }

        if (string.IsNullOrEmpty(model.Password0.Value))
        {
            model.Password0.Status = ParameterStatus.Invalid;
        }

        if (string.IsNullOrEmpty(model.Password1.Value))
        {
            model.Password1.Status = ParameterStatus.Invalid;
        }

        if (string.IsNullOrEmpty(model.Password2.Value))
        {
            model.Password2.Status = ParameterStatus.Invalid;
        }

        if (string.IsNullOrEmpty(model.Password3.Value))
        {
            model.Password3.Status = ParameterStatus.Invalid;
        }

        if (string.IsNullOrEmpty(model.Verify0.Value))
        {
            model.Verify0.Status = ParameterStatus.Invalid;
        }

        if (string.IsNullOrEmpty(model.Verify1.Value))
        {
            model.Verify1.Status = ParameterStatus.Invalid;
        }

        if (string.IsNullOrEmpty(model.Verify2.Value))
        {
            model.Verify2.Status = ParameterStatus.Invalid;
        }

        if (string.IsNullOrEmpty(model.Verify3.Value))
        {
            model.Verify3.Status = ParameterStatus.Invalid;
        }
    }

    /// <summary>
    /// Checks that all of the fields match. Sets the status
    /// to the correct if they do not.
    /// </summary>
    /// <param name="model">The OWP data view model being passed in</param>
    private static void CheckPasswordsMatch(OwpViewModelData model)
    {
        // String comparison is exact, so "3" and "03" are reported as not matching even though
        // they parse to the same number; a null value and an empty string also count as different.
        if (model.Password0.Value != model.Verify0.Value)
        {
            model.Password0.Status = ParameterStatus.Invalid;
            model.Verify0.Status = ParameterStatus.Invalid;
            model.Verify0.StatusMessage = Strings.LocalizedText5;
        }
        if (model.Password1.Value != model.Verify1.Value)
        {
            model.Verify1.Status = ParameterStatus.Invalid;
            model.Password1.Status = ParameterStatus.Invalid;
            model.Verify1.StatusMessage = Strings.LocalizedText5;
        }
        if (model.Password2.Value != model.Verify2.Value)
        {
            model.Password2.Status = ParameterStatus.Invalid;
            model.Verify2.Status = ParameterStatus.Invalid;
            model.Verify2.StatusMessage = Strings.LocalizedText5;
        }
        if (model.Password3.Value != model.Verify3.Value)
        {
            model.Password3.Status = ParameterStatus.Invalid;
            model.Verify3.Status = ParameterStatus.Invalid;
            model.Verify3.StatusMessage = Strings.LocalizedText5;
        }
    }

    /// <summary>
    /// Checks that the password values are not above seven.
    /// </summary>
    /// <param name="model">The OWP data view model being passed in</param>
    private static void CheckPasswordDigits(OwpViewModelData model)
    {
        // Values above 7 are rejected; negative numbers such as "-1" pass this check, because only
        // the upper bound is tested, and the short-circuit skips parsing for blank fields. Text that
        // is not an integer or lies outside the Int32 range is rejected as well.
        if (string.IsNullOrEmpty(model.Password0.Value) == false
            && IsAboveSeven(model.Password0.Value))
        {
            model.Password0.Status = ParameterStatus.Invalid;
            model.Password0.StatusMessage = Strings.LocalizedText6;
        }
        if (string.IsNullOrEmpty(model.Password1.Value) == false
            && IsAboveSeven(model.Password1.Value))
        {
            model.Password1.Status = ParameterStatus.Invalid;
            model.Password1.StatusMessage = Strings.LocalizedText6;
        }
        if (string.IsNullOrEmpty(model.Password2.Value) == false
            && IsAboveSeven(model.Password2.Value))
        {
            model.Password2.Status = ParameterStatus.Invalid;
            model.Password2.StatusMessage = Strings.LocalizedText6;
        }
        if (string.IsNullOrEmpty(model.Password3.Value) == false
            && IsAboveSeven(model.Password3.Value))
        {
            model.Password3.Status = ParameterStatus.Invalid;
            model.Password3.StatusMessage = Strings.LocalizedText6;
        }
    }

    /// <summary>
    /// Checks that the verify field values are not above seven.
    /// </summary>
    /// <param name="model">The OWP data view model being passed in</param>
    private static void CheckVerifyDigits(OwpViewModelData model)
    {
        // Same upper bound of 7 as the password fields, applied to the verify fields on their own
        // so each field shows its own range message.
        if (string.IsNullOrEmpty(model.Verify0.Value) == false
            && IsAboveSeven(model.Verify0.Value))
        {
            model.Verify0.Status = ParameterStatus.Invalid;
            model.Verify0.StatusMessage = Strings.LocalizedText6;
        }
        if (string.IsNullOrEmpty(model.Verify1.Value) == false
            && IsAboveSeven(model.Verify1.Value))
        {
            model.Verify1.Status = ParameterStatus.Invalid;
            model.Verify1.StatusMessage = Strings.LocalizedText6;
        }
        if (string.IsNullOrEmpty(model.Verify2.Value) == false
            && IsAboveSeven(model.Verify2.Value))
        {
            model.Verify2.Status = ParameterStatus.Invalid;
            model.Verify2.StatusMessage = Strings.LocalizedText6;
        }
        if (string.IsNullOrEmpty(model.Verify3.Value) == false
            && IsAboveSeven(model.Verify3.Value))
        {
            model.Verify3.Status = ParameterStatus.Invalid;
            model.Verify3.StatusMessage = Strings.LocalizedText6;
        }
    }

    /// <summary>
    /// Marks the fields as invalid when all of the passwords, or all of the
    /// verify fields, hold the same reserved value.
    /// </summary>
    /// <param name="model">The OWP data view model being passed in</param>
    private static void CheckPasswordsForReservedValues(OwpViewModelData model)
    {
        // A reserved value counts only when all four fields hold it, e.g. 0,0,0,0 is flagged while
        // 0,0,0,5 is not; the password and verify sets are tested independently.
        if (AreAllFeaturesSet(0, model))
        {
            model.Password0.Status = ParameterStatus.Invalid;
            model.Password0.StatusMessage = Strings.LocalizedText1;
            model.Password1.Status = ParameterStatus.Invalid;
            model.Password1.StatusMessage = Strings.LocalizedText1;
            model.Password2.Status = ParameterStatus.Invalid;
            model.Password2.StatusMessage = Strings.LocalizedText1;
            model.Password3.Status = ParameterStatus.Invalid;
            model.Password3.StatusMessage = Strings.LocalizedText1;
        }
        // 0 and 7 cannot both hold for the same four fields, so at most one of these two blocks
        // changes the passwords.
        if (AreAllFeaturesSet(7, model))
        {
            model.Password0.Status = ParameterStatus.Invalid;
            model.Password0.StatusMessage = Strings.LocalizedText2;
            model.Password1.Status = ParameterStatus.Invalid;
            model.Password1.StatusMessage = Strings.LocalizedText2;
            model.Password2.Status = ParameterStatus.Invalid;
            model.Password2.StatusMessage = Strings.LocalizedText2;
            model.Password3.Status = ParameterStatus.Invalid;
            model.Password3.StatusMessage = Strings.LocalizedText2;
        }
        if (AreAllVerifyFeaturesSet(0, model))
        {
            model.Verify0.Status = ParameterStatus.Invalid;
            model.Verify0.StatusMessage = Strings.LocalizedText1;
            model.Verify1.Status = ParameterStatus.Invalid;
            model.Verify1.StatusMessage = Strings.LocalizedText1;
            model.Verify2.Status = ParameterStatus.Invalid;
            model.Verify2.StatusMessage = Strings.LocalizedText1;
            model.Verify3.Status = ParameterStatus.Invalid;
            model.Verify3.StatusMessage = Strings.LocalizedText1;
        }
        if (AreAllVerifyFeaturesSet(7, model))
        {
            model.Verify0.Status = ParameterStatus.Invalid;
            model.Verify0.StatusMessage = Strings.LocalizedText2;
            model.Verify1.Status = ParameterStatus.Invalid;
            model.Verify1.StatusMessage = Strings.LocalizedText2;
            model.Verify2.Status = ParameterStatus.Invalid;
            model.Verify2.StatusMessage = Strings.LocalizedText2;
            model.Verify3.Status = ParameterStatus.Invalid;
            model.Verify3.StatusMessage = Strings.LocalizedText2;
        }
    }
}
