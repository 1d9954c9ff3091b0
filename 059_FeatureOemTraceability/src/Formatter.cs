using FeatureOemTraceability;

/// <summary>
/// The checks of one content format, run on the model before it is written.
/// </summary>
internal interface Formatter
{
    void ExecuteValidation(OemTraceabilityViewModelData model);
}
