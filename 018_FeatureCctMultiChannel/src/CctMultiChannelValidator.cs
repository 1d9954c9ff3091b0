/*
 * Checks a CCT multi-channel view model and marks offending parameters Invalid with a status
 * message, and can also pull out-of-range values back into range before checking again.
 * ValidateViewModel checks the min/max pair and the current CCT value, then hands the active
 * curves to ValidateCurves and ValidateCurveOrder. ClampViewModelValues adjusts values first and
 * then calls ValidateViewModel. The validation methods only ever set Invalid, and only the
 * clamping method sets Valid.
 */
using FeatureCctMultiChannel;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;
internal static class CctMultiChannelValidator
{
    internal static void ValidateViewModel(FeatureViewModel featureViewModel)
    {
        if (featureViewModel == null)
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        CctMultiChannelViewModelData concreteViewModel = featureViewModel as CctMultiChannelViewModelData;
        if (concreteViewModel == null)
            throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, "CctMultiChannelViewModelData"));
        // When IsValid is false, none of the checks below run.
        if (!concreteViewModel.IsValid)
            return;
        // Both bounds are flagged, each with its own message.
        if (concreteViewModel.MinCctValue.Value > concreteViewModel.MaxCctValue.Value)
        {
            concreteViewModel.MinCctValue.StatusMessage = Strings.ResourceLabelP;
            concreteViewModel.MinCctValue.Status = ParameterStatus.Invalid;
            concreteViewModel.MaxCctValue.StatusMessage = Strings.ResourceLabelO;
            concreteViewModel.MaxCctValue.Status = ParameterStatus.Invalid;
        }
        // The range is inclusive: with min 2700 and max 6500, 2700 and 6500 pass and 2650 is
        // flagged. If min exceeds max, every CctValue fails one side, so this is flagged too.
        if (concreteViewModel.CctValue.Value < concreteViewModel.MinCctValue.Value || concreteViewModel.CctValue.Value > concreteViewModel.MaxCctValue.Value)
        {
            concreteViewModel.CctValue.StatusMessage = Strings.ResourceLabelN;
            concreteViewModel.CctValue.Status = ParameterStatus.Invalid;
        }
        // The curve checks run after the range checks and use the same MinCctValue and MaxCctValue
        // bounds.
        ValidateCurves(concreteViewModel);
        ValidateCurveOrder(concreteViewModel);
    }

    internal static void ClampViewModelValues(FeatureViewModel featureViewModel)
    {
        if (featureViewModel == null)
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        CctMultiChannelViewModelData concreteViewModel = featureViewModel as CctMultiChannelViewModelData;
        if (concreteViewModel == null)
            throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, "CctMultiChannelViewModelData"));
        // An inverted pair is repaired by lowering MinCctValue to its own Min, not by swapping:
        // min 6000, max 4000 and Min 2700 give 2700 to 4000.
        if (concreteViewModel.MinCctValue.Value > concreteViewModel.MaxCctValue.Value)
        {
            concreteViewModel.MinCctValue.Value = concreteViewModel.MinCctValue.Min;
            concreteViewModel.MinCctValue.Status = ParameterStatus.Valid;
            concreteViewModel.MaxCctValue.Status = ParameterStatus.Valid;
        }
        // CctValue is then clamped into the range that was just repaired.
        if (concreteViewModel.CctValue.Value < concreteViewModel.MinCctValue.Value)
        {
            concreteViewModel.CctValue.Value = concreteViewModel.MinCctValue.Value;
            concreteViewModel.CctValue.Status = ParameterStatus.Valid;
        }
        if (concreteViewModel.CctValue.Value > concreteViewModel.MaxCctValue.Value)
        {
            concreteViewModel.CctValue.Value = concreteViewModel.MaxCctValue.Value;
            concreteViewModel.CctValue.Status = ParameterStatus.Valid;
        }
        // Checking again after clamping flags anything still wrong, including statuses set Valid
        // above.
        ValidateViewModel((FeatureViewModel)concreteViewModel);
    }

    private static void ValidateCurves(CctMultiChannelViewModelData concreteViewModel)
    {
        ParameterList<CctCurves> curves = concreteViewModel.CctCurves.Parameters;
        // Only the first NumberOfActiveCurves entries are checked.
        for (int index = 0; index < concreteViewModel.NumberOfActiveCurves.Value; ++index)
        {
            CctCurves parameter = curves[index];
            // The cold and warm shares of one curve may total at most 100: 60 + 50 = 110 flags
            // both.
            if (parameter.ColdPercentageParameter.Value + parameter.WarmPercentageParameter.Value > 100)
            {
                parameter.WarmPercentageParameter.StatusMessage = Strings.ResourceLabelU;
                parameter.WarmPercentageParameter.Status = ParameterStatus.Invalid;
                parameter.ColdPercentageParameter.StatusMessage = Strings.ResourceLabelU;
                parameter.ColdPercentageParameter.Status = ParameterStatus.Invalid;
            }
            // Because of the else, a value below min is reported once, even when an inverted min
            // and max would also put it above max.
            if (parameter.CctCurveValueParameter.Value < concreteViewModel.MinCctValue.Value)
            {
                parameter.CctCurveValueParameter.StatusMessage = Strings.ResourceLabelM;
                parameter.CctCurveValueParameter.Status = ParameterStatus.Invalid;
            }
            else if (parameter.CctCurveValueParameter.Value > concreteViewModel.MaxCctValue.Value)
            {
                parameter.CctCurveValueParameter.StatusMessage = Strings.ResourceLabelL;
                parameter.CctCurveValueParameter.Status = ParameterStatus.Invalid;
            }
        }
    }

    private static void ValidateCurveOrder(CctMultiChannelViewModelData concreteViewModel)
    {
        if (concreteViewModel.NumberOfActiveCurves.Value < 1)
            return;
        ParameterList<CctCurves> curves = concreteViewModel.CctCurves.Parameters;
        // The running maximum starts at 0, so curve values must strictly increase and the first
        // must be above 0.
        int maxCctCurve = 0;
        for (int index = 0; index < concreteViewModel.NumberOfActiveCurves.Value; ++index)
        {
            CctCurves parameter = curves[index];
            if (parameter.CctCurveValueParameter.Value <= maxCctCurve)
            {
                parameter.CctCurveValueParameter.StatusMessage = Strings.ViewModelLabelH;
                parameter.CctCurveValueParameter.Status = ParameterStatus.Invalid;
            }
            // The running maximum, not the previous value, is kept, so after 3000, 5000, 4000,
            // 4500 both 4000 and 4500 are flagged.
            maxCctCurve = Math.Max(parameter.CctCurveValueParameter.Value, maxCctCurve);
        }
    }
}
