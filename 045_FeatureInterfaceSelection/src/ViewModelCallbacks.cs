/*
 * Checks the selected interface value against the model's capability flags and marks it with a
 * warning status and message. It throws if it is given anything other than the interface-selection
 * view model data.
 */
using System;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureInterfaceSelection;

internal static class ViewModelCallbacks
{
    internal static void ValidateViewModel(FeatureViewModel viewModel)
    {
        InterfaceSelectionViewModelData model = viewModel as InterfaceSelectionViewModelData;

        // The as cast yields null both for a null argument and for a model of another type.
        if (model == null)
        {
            string errorMessage = String.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, StringResourceLoader.LookupString(29659));
            throw new ArgumentException(errorMessage);
        }

        // Each check warns only when a value needs a missing flag; for example, value 1 with
        // Has1To10V false gets a Warning with LocalizedStringOne. Nothing here resets a status, so
        // a value that passes leaves Status as it was.
        if (!model.Has1To10V)
        {
            if (model.SelectedInterface.Value == 1)
            {
                model.SelectedInterface.Status = ParameterStatus.Warning;
                model.SelectedInterface.StatusMessage = Strings.LocalizedStringOne;
            }
        }

        if (!model.HasAmpDim)
        {
            if (model.SelectedInterface.Value == 3)
            {
                model.SelectedInterface.Status = ParameterStatus.Warning;
                model.SelectedInterface.StatusMessage = Strings.LocalizedStringTwo;
            }
        }

        if (!model.HasLineSwitch)
        {
            if (model.SelectedInterface.Value == 4)
            {
                model.SelectedInterface.Status = ParameterStatus.Warning;
                model.SelectedInterface.StatusMessage = Strings.LocalizedStringThree;
            }
        }

        // Global Validation for the Interface
        if (model.SelectedInterface.Value > 4)
        {
            model.SelectedInterface.Status = ParameterStatus.Warning;
            model.SelectedInterface.StatusMessage = Strings.LocalizedStringSix;
        }
    }

    internal static void Validate(FeatureViewModel viewModel)
    {
        // Forwards to ValidateViewModel.
        ValidateViewModel(viewModel);
    }
}
