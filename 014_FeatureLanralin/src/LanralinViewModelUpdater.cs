/*
 * Checks a LANRALIN view model and brings its fields back into line, acting only on feature
 * version FIVE_POINT_FEATURE_VERSION_5. Apply marks LanralinValue as a warning when FeatureEnabled
 * differs from PwmEnabled, when PwmPeriod is not 4000, or when PwmWidth differs from
 * CalculatePwmWidth. It never resets a warning it finds. Refresh recomputes PwmWidth, copies
 * PwmEnabled into FeatureEnabled and marks the value Valid. The internal entry points validate the
 * argument and then forward to private overloads that take the concrete type.
 */
using System;
using FeatureLanralin;
using FeatureGenerics.ViewModel;

/// <summary>
/// Checks and corrects the LANRALIN view model; both entry points leave any model whose feature version
/// is not FIVE_POINT_FEATURE_VERSION_5 untouched.
/// </summary>
static internal class LanralinViewModelUpdater
{
    /// <summary>
    /// This is the only PwmPeriod that Apply accepts without a warning; Refresh never changes the
    /// period.
    /// </summary>
    private const Int32 FIXED_PWM_PERIOD = 4000;

    static internal void ApplyLanralinViewModel(FeatureViewModel viewModel)
    {
        if (null == viewModel)
        {
            throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        LanralinViewModelData lanralinModelData = viewModel as LanralinViewModelData;
        if (null == lanralinModelData)
        {
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided, typeof(LanralinViewModelData).Name));
        }

        // Because lanralinModelData is typed LanralinViewModelData, overload resolution picks the
        // private overload instead of calling this method again.
        ApplyLanralinViewModel(lanralinModelData);
    }

    static internal void RefreshLanralinViewModel(FeatureViewModel viewModel)
    {
        if (null == viewModel)
        {
            throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        LanralinViewModelData lanralinModelData = viewModel as LanralinViewModelData;
        if (null == lanralinModelData)
        {
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided, typeof(LanralinViewModelData).Name));
        }

        RefreshLanralinViewModel(lanralinModelData);
    }

    private static void ApplyLanralinViewModel(LanralinViewModelData viewModel)
    {
        if (LanralinViewModelData.FIVE_POINT_FEATURE_VERSION_5 != viewModel.FeatureVersion)
        {
            return;
        }

        // All three checks write the same status and message, so several mismatches give the same
        // result as one. With no mismatch, the existing status is left untouched.
        if (viewModel.FeatureEnabled != viewModel.PwmEnabled)
        {
            viewModel.LanralinValue.Status = ParameterStatus.Warning;
            viewModel.LanralinValue.StatusMessage = Strings.LocalizedLabel;
        }

        if (viewModel.PwmPeriod != FIXED_PWM_PERIOD)
        {
            viewModel.LanralinValue.Status = ParameterStatus.Warning;
            viewModel.LanralinValue.StatusMessage = Strings.LocalizedLabel;
        }

        if (viewModel.PwmWidth != viewModel.CalculatePwmWidth())
        {
            viewModel.LanralinValue.Status = ParameterStatus.Warning;
            viewModel.LanralinValue.StatusMessage = Strings.LocalizedLabel;
        }
    }

    private static void RefreshLanralinViewModel(LanralinViewModelData viewModel)
    {
        if (LanralinViewModelData.FIVE_POINT_FEATURE_VERSION_5 != viewModel.FeatureVersion)
        {
            return;
        }

        // Recomputing the width and copying PwmEnabled into FeatureEnabled removes two of Apply's
        // warning conditions. The period is left as it is, so a PwmPeriod of 3000 still raises a
        // warning on the next Apply.
        viewModel.PwmWidth = viewModel.CalculatePwmWidth();
        viewModel.LanralinValue.Status = ParameterStatus.Valid;
        viewModel.LanralinValue.StatusMessage = string.Empty;
        viewModel.FeatureEnabled = viewModel.PwmEnabled;
    }
}
