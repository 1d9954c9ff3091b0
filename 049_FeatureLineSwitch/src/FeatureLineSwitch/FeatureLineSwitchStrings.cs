namespace FeatureLineSwitch
{
    /// <summary>
    /// Messages of the view model's own errors.
    /// </summary>
    internal static class FeatureLineSwitchStrings
    {
        internal const string ViewModel_ModelCastIncorrect = "The model is not a line switch model.";
    }
}
