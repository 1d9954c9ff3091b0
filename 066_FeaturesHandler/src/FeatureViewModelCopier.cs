using FeatureGenerics.ViewModel;
using Utility;

/// <summary>
/// Copies the settings of one feature view model into another.
/// </summary>
internal static class FeatureViewModelCopier
{
    internal static bool CopyViewModel(ApplicationProfile applicationProfile, FeatureViewModel fromViewModel, FeatureViewModel toViewModel)
    {
        // The profile is not used; the copy always reports success.
        toViewModel.Copy(fromViewModel);
        return true;
    }
}
