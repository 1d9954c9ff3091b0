namespace FeaturesHandler.ViewModel
{
    /// <summary>
    /// What the ActiLume view models of an indoor luminaire have in common.
    /// </summary>
    internal static class FeaturesViewModelHandler
    {
        /// <summary>
        /// The groups of a luminaire without full functionality: the fifth is left out.
        /// </summary>
        internal const int IndoorFullFunctionality = 4;
    }
}
