using NetworkLayout;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureOccupancyDaylight;

/// <summary>
/// Validates the view models of the occupancy daylight feature.
/// </summary>
internal static class OccupancyDaylightValidator
{
    /// <summary>
    /// Validates the given view model and marks an invalid <c>ProlongTime</c> parameter.
    /// </summary>
    /// <exception cref="System.ArgumentException">
    /// Thrown when the <c>viewModel</c> parameter does not hold an object of correct type.
    /// </exception>
    internal static void ValidateViewModel(FeatureViewModel viewModel)
    {
        // A view model of any other type is rejected with an exception rather than skipped, so
        // callers must pass this feature's own data type.
        var model = viewModel as OccupancyDaylightViewModelData;
        if (model == null)
            throw new System.ArgumentException(
                string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, FeatureOccupancyDaylight.Strings.ky0601));
        // This flags only values strictly between dx(4) and dx(3); the values dx(4) and dx(3)
        // themselves stay unmarked.
        if ((model.ProlongTime.Value > ValueProvider.dx(4)) && (model.ProlongTime.Value < ValueProvider.dx(3)))
        {
            // The model is marked rather than throwing, leaving the value in place for the view to
            // show as an error.
            model.ProlongTime.Status = ParameterStatus.Error;
            model.ProlongTime.StatusMessage = FeatureOccupancyDaylight.Strings.ExtraLabel;
        }
    }

    /// <summary>
    /// Validates the given view model.
    /// </summary>
    internal static void Validate(FeatureViewModel viewModel)
    {
        // This is a pass-through, so it raises the same exception for a wrong model type.
        ValidateViewModel(viewModel);
    }
}
