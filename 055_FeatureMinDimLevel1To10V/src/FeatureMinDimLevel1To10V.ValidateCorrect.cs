/*
 * Checks a 1-10V minimum dim level view model. A null or wrong-typed model throws
 * ArgumentException, while bad curve, light level and fade settings are flagged on the parameters
 * themselves. Curve selection runs first because it resets the light level minimum that
 * LightLevel.Validate then checks. Correcting only repeats the validation.
 */
using System;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureMinDimLevel1To10V;

internal static class MinDimLevelValidation
{
    private const byte ONE_TO_NINE_VOLT_LINEAR_INDEX = 2;
    private const byte ONE_TO_NINE_VOLT_REVERSED_LINEAR = 4;

    #region Validate
    internal static void ValidateViewModel(FeatureViewModel viewModel)
    {
        if (viewModel == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        var model = viewModel as MinDimLevel1To10VViewModelData;

        if (model == null)
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, nameof(MinDimLevel1To10VViewModelData)));
        }

        // Must run before LightLevel.Validate, since it sets the LightLevel.Min that the check
        // uses.
        ValidateCurveSelection(model);
        model.LightLevel.Validate();
        ValidateDimToOff(model);
    }

    internal static void CorrectViewModel(FeatureViewModel viewModel)
    {
        ValidateViewModel(viewModel);
    }

    private static void ValidateCurveSelection(MinDimLevel1To10VViewModelData model)
    {
        const byte maximumSupportedMinDimVersion = 1;
        const byte firstCurveOfNewerVersion = 3;

        if (!model.HasCurveSelection)
        {
            return;
        }

        // Reversed linear 1-9V (code 4) forces a minimum of 2, and any other code restores
        // OriginalMinDimLevel. For example, code 0 with OriginalMinDimLevel 3 gives Min 3.
        model.LightLevel.Min = model.CurveSelection.Value == ONE_TO_NINE_VOLT_REVERSED_LINEAR ? ONE_TO_NINE_VOLT_LINEAR_INDEX : model.OriginalMinDimLevel;

        // A curve is flagged when there is no curve table, its code is not a key, or the feature
        // version is below 1 and the code is 3 or more; for example, version 0 with code 3 fails.
        if (model.AvailableCurves == null || model.AvailableCurves.ContainsKey(model.CurveSelection.Value) == false
            || (model.FeatureVersion < maximumSupportedMinDimVersion && model.CurveSelection.Value >= firstCurveOfNewerVersion))
        {
            model.CurveSelection.Status = ParameterStatus.InError;
            model.CurveSelection.StatusMessage = Strings.FeatureText08;
        }
    }

    private static void ValidateDimToOff(MinDimLevel1To10VViewModelData model)
    {
        if (!model.HasDimToOff)
        {
            return;
        }

        // Fade times are only checked while dim-to-off is enabled.
        if (!model.EnabledDimToOff.Value)
        {
            return;
        }

        // The check uses the default table, not AvailableFadeTimes, and code 1 is not a key there,
        // so it is flagged.
        if (!MinDimLevel1To10VViewModelDefaults.FadeTimeDefaults.ContainsKey(model.FadeOnTime.Value))
        {
            model.FadeOnTime.Status = ParameterStatus.InError;
            model.FadeOnTime.StatusMessage = Strings.FeatureText03;
        }

        if (!MinDimLevel1To10VViewModelDefaults.FadeTimeDefaults.ContainsKey(model.FadeOffTime.Value))
        {
            model.FadeOffTime.Status = ParameterStatus.InError;
            model.FadeOffTime.StatusMessage = Strings.FeatureText03;
        }
    }
    #endregion
}
